using System.Security.Cryptography;
using System.Text;

namespace Lib.Utils
{
	/// <summary>
	/// HMAC-SHA1 signatures: the UTF-8 data keyed by the UTF-8 key, as lowercase hex.
	/// </summary>
	public static class HmacSHA1
	{
		public static string CreateToken(string data, string key)
		{
			using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
			{
				return ToHex(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
			}
		}

		internal static string ToHex(byte[] hash)
		{
			var builder = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				builder.Append(b.ToString("x2"));
			}
			return builder.ToString();
		}
	}
}
