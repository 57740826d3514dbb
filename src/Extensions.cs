using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Path and text helpers used across the game
/// </summary>
public static class Extensions
{
	/// <summary>
	/// Joins resource paths and urls with single slashes: "a/", "b" gives "a/b".
	/// </summary>
	public static string Combine(params string[] parts)
	{
		string result = string.Empty;
		foreach (string part in parts)
		{
			if (result.Length == 0)
				result = part;
			else
				result = result.TrimEnd('/') + "/" + part.TrimStart('/');
		}
		return result;
	}

	public static string JoinToString<T>(this IEnumerable<T> items, string separator = ", ")
	{
		return string.Join(separator, items.Select(x => x.ToString()).ToArray());
	}
}
