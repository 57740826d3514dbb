/*
 * Persists client state. The world snapshot goes to a JSON file under persistentDataPath. The user
 * key, versions, last response id, pending request batch and profile go into
 * App.Root.instance.DataSaver. The profile is stored with the schema number Version and is
 * discarded on load when the stored number differs. Request batches use TypeNameHandling.Auto in
 * both directions, so derived request types keep their type through a round trip.
 */
using System;
using System.IO;
using System.Text;

using Newtonsoft.Json;

using App.Usr.Data;
using App.Net;

public static class UserSerializer
{
    public static int Version = 3;

    public static void SaveWorldToCache(string world)
    {
        File.WriteAllText(UnityEngine.Application.persistentDataPath + "/currentdb.json", world);
    }

    public static string ReadCachedWorld()
    {
        // Any read failure, including a missing file, returns null.
        try
        {
            return System.IO.File.ReadAllText(UnityEngine.Application.persistentDataPath + "/currentdb.json");
        }
        catch (Exception)
        {
            return null; 
        }
    }

    public static void SaveUserKey(string key)
    {
        App.Root.instance.DataSaver.Save("userKey", key);
    }

    public static string ReadUserKey()
    {
        var saver = App.Root.instance.DataSaver;

        string key = null;
        if (saver.HasKey("userKey"))
            key = saver.GetString("userKey");

        // Returns "new" when no key is stored or the stored key is empty.
        if (string.IsNullOrEmpty(key))
            key = "new";

        return key;
    }

    public static string ReadVersion()
    {
        var saver = App.Root.instance.DataSaver;

        string version = null;
        if (saver.HasKey("worldVersion"))
            version = saver.GetString("worldVersion");

        return version;
    }

    public static void SaveLastResponseId(int id)
    {
        App.Root.instance.DataSaver.Save("lastResponseId", id);
    }

    public static void SaveWorldVersion(string world)
    {
        App.Root.instance.DataSaver.Save("worldVersion", world);
    }

    public static int ReadLastResponseId()
    {
        var saver = App.Root.instance.DataSaver;

        // Yields 0 when no id has been saved.
        return saver.HasKey("lastResponseId") ? saver.GetInt("lastResponseId") : 0;
    }

    public static void ClearLastRequest()
    {
        App.Root.instance.DataSaver.DeleteKey("lastBatch");
    }

    public static RequestBatch ReadLastRequest()
    {
        // Only JSON serialization errors are swallowed and give null; other exceptions propagate.
        try
        {
            var saver = App.Root.instance.DataSaver;
            if (saver.HasKey("lastBatch"))
                return JsonConvert.DeserializeObject<RequestBatch>(saver.GetString("lastBatch"), 
                    new JsonSerializerSettings() {  TypeNameHandling = TypeNameHandling.Auto });
        }
        catch (JsonSerializationException)
        {

        }
        return null;
    }

    public static void SaveLastRequest(RequestBatch batch)
    {
        App.Root.instance.DataSaver.Save("lastBatch", JsonConvert.SerializeObject(batch, Formatting.None,
            new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto }));
    }

    public static void Clean()
    {
        // The "world" and "worldVersion" entries and the cached world file are left in place.
        var saver = App.Root.instance.DataSaver;
        saver.DeleteKey("lastResponseId");
        saver.DeleteKey("userKey");
        saver.DeleteKey("lastBatch");
        saver.DeleteKey("user");
        saver.DeleteKey("userVersion");
    }

    public static void SaveToPlayerPrefs (UserProfile profile)
    {
        var json = JsonConvert.SerializeObject(profile);

        var saver = App.Root.instance.DataSaver;
        saver.Save("user", json);
        saver.Save("userVersion", Version);
        saver.Save("world", profile.WorldVersion);
    }

    public static UserProfile LoadFromPlayerPrefs()
    {
        var saver = App.Root.instance.DataSaver;

        if (!saver.HasKey("user"))
            return null;

        try
        {
            // A missing userVersion reads as 0. With Version at 3 that fails the check, so the
            // stored profile is deleted and null is returned.
            var version = saver.HasKey("userVersion") ? saver.GetInt("userVersion") : 0;
            if (version == Version)
            {
                string json = saver.GetString("user");

                return JsonConvert.DeserializeObject<UserProfile>(json);
            }

            saver.DeleteKey("user");
            saver.DeleteKey("userVersion");

        }
        catch (Exception ex)
        {
            // After a parse error the stored entries are kept, so the next load fails the same
            // way.
            Dbg.Log.Warning("Stored user profile failed to load: " + ex.Message);
        }

        return null;
    }
}
