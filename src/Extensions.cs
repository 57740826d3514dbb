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

	/// <summary>
	/// A random element; the list must not be empty.
	/// </summary>
	public static T Random<T>(this List<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// The number between the brackets of a name like "attack[2]".
	/// </summary>
	public static int GetIndexInBracket(this string name)
	{
		int start = name.IndexOf('[') + 1;
		return int.Parse(name.Substring(start, name.IndexOf(']', start) - start));
	}
}
