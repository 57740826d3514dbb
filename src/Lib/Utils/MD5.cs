using System.Text;

namespace Lib.Utils
{
	/// <summary>
	/// MD5 checksum of a text (its UTF-8 bytes), as lowercase hex.
	/// </summary>
	public static class MD5
	{
		public static string Md5Sum(string text)
		{
			using (var md5 = System.Security.Cryptography.MD5.Create())
			{
				return HmacSHA1.ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
			}
		}
	}
}
