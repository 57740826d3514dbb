/*
 * Key-value storage with Save overloads for string, float, bool, int and Serializable, typed
 * getters to read values back, HasKey to test a key, and DeleteKey or DeleteAll to remove entries.
 * GetSerializable takes an instance as well as the key.
 */
namespace Lib
{
	public interface IDataSaver
	{
		void DeleteAll ();
		void DeleteKey (string key);
		void Save (string key, string data);
		void Save (string key, float value);
		void Save (string key, bool value);
		void Save (string key, int value);
		void Save (string key, Serializable serializable);

		Serializable GetSerializable (string key, Serializable serializable);
		string GetString (string key);
		bool GetBool (string key);
		float GetFloat (string key);
		int GetInt (string key);

		bool HasKey (string key);
	}
}
