using System.Collections.Generic;

namespace Lib
{
	/// <summary>
	/// Dictionary of game-data definitions by id; TryGet gives the value or the default for an unknown key.
	/// </summary>
	public class DbDictionary<K, V> : Dictionary<K, V>
	{
		public V TryGet(K key)
		{
			V value;
			TryGetValue(key, out value);
			return value;
		}
	}
}
