/*
 * Wraps Unity's PlayerPrefs. Every write or delete is followed by PlayerPrefs.Save, bools go
 * through the int overload, and Serializable objects are stored in their string form.
 */
using UnityEngine;

namespace Lib
{
	/// <summary>
	/// IDataSaver on PlayerPrefs; a bool is kept as the int 1 or 0, and every write is saved at once.
	/// </summary>
	public class PlayerPrefDataSaver : IDataSaver
	{
		public void DeleteAll ()
		{
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.Save ();
		}

		public void DeleteKey (string key)
		{
			PlayerPrefs.DeleteKey (key);
			PlayerPrefs.Save ();
		}

		public void Save (string key, string data)
		{
			PlayerPrefs.SetString (key, data);
			PlayerPrefs.Save ();
		}

		public void Save (string key, float value)
		{
			PlayerPrefs.SetFloat (key, value);
			PlayerPrefs.Save ();
		}

		public void Save (string key, bool value)
		{
			// true is stored as 1 and false as 0, and GetBool treats any non-zero int as true.
			Save (key, value ? 1 : 0);
		}

		public void Save (string key, int value)
		{
			PlayerPrefs.SetInt (key, value);
			PlayerPrefs.Save ();
		}

		public void Save (string key, Serializable serializable)
		{
			Save (key, serializable.Serialize ());
		}

		public Serializable GetSerializable (string key, Serializable serializable)
		{
			// Fills the given object from the stored string and returns that same instance;
			// BattleVisual checks HasKey first, because a missing key yields PlayerPrefs' default
			// string.
			serializable.Init (GetString (key));
			return serializable;
		}

		public string GetString (string key)
		{
			return PlayerPrefs.GetString (key);
		}

		public bool GetBool (string key)
		{
			// A missing key reads as PlayerPrefs' int default of 0, which gives false.
			return PlayerPrefs.GetInt (key) != 0;
		}

		public float GetFloat (string key)
		{
			return PlayerPrefs.GetFloat (key);
		}

		public int GetInt (string key)
		{
			return PlayerPrefs.GetInt (key);
		}

		public bool HasKey (string key)
		{
			return PlayerPrefs.HasKey (key);
		}
	}
}
