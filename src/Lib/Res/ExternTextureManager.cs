/*
 * Caches textures on disk under the persistent data path, keyed by string id. LoadCache must run
 * first: it sets the base path, ensures an Images folder exists, and reads a JSON index of ids,
 * file names and timestamps, or starts an empty one. AddTexture records an entry and by default
 * writes the image file and rewrites the whole index. GetTexture loads an image lazily on first
 * request and keeps it in memory until ClearAllTextureReferences drops the in-memory copies.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lib.Res
{
    public class ExternTextureManager
    {
        const long VALID_FOR_TIME_S = 86400; // 1 dia

        /// <summary>
        /// This stays null until LoadCache runs, so AddTexture and ClearAllTextureReferences need
        /// LoadCache first, while GetTexture returns null.
        /// </summary>
        Dictionary<string, CacheTextureData> PngCache;

        public class CacheTextureData
        {
            public long Timestamp;
            public string FileName;
            /// <summary>
            /// The texture is kept out of the JSON index, so only Timestamp and FileName persist,
            /// and images are reloaded from their files after LoadCache.
            /// </summary>
            [JsonIgnore]
            public Texture2D Texture;
        }

        string appPersistPath;

        public ExternTextureManager()
        {
        }

        public void LoadCache()
        {
            appPersistPath = Application.persistentDataPath;
            if (!IOUtils.ExistsFolder(appPersistPath + "/Images"))
            {
                IOUtils.CreateFolder(appPersistPath + "/Images");
            }
            if (File.Exists(appPersistPath + "/PngCache.txt"))
            {
                using (StreamReader sr = File.OpenText(appPersistPath + "/PngCache.txt"))
                {
                    PngCache = JsonConvert.DeserializeObject<Dictionary<string, CacheTextureData>>(sr.ReadToEnd(),
                                                                                                   new JsonSerializerSettings{
                            
                        });
                }
            }
            else
            {
                PngCache = new Dictionary<string, CacheTextureData>();
            }
        }

        public void SaveCache()
        {
            // FileMode.Create truncates any existing index, so each save rewrites every entry.
            using (FileStream fs = File.Open(appPersistPath + "/PngCache.txt", FileMode.Create))
                using (StreamWriter sw = new StreamWriter(fs))
                    using(JsonWriter jw = new JsonTextWriter(sw))
                {
                    JsonSerializer s = new JsonSerializer();
                    s.Serialize(jw, PngCache);
                }
        }

        public void AddTexture(string id, CacheTextureData data, bool saveToFile = true)
        {
            // Both branches together act as add-or-replace for the id.
            if (!PngCache.ContainsKey(id))
            {
                PngCache.Add(id, data);
            }
            else
            {
                PngCache[id] = data;
            }
            if (saveToFile)
            {
                IOUtils.SaveTextureData(data.Texture, appPersistPath + "/Images/" + data.FileName);
                SaveCache();
            }
        }

        public Texture2D GetTexture(string id)
        {
            if (PngCache != null && PngCache.ContainsKey(id))
            {
                if (PngCache[id].Texture == null)
                {
                    // On first access the image is read from Images/FileName and stored on the
                    // entry, so later calls return the same object.
                    PngCache[id].Texture = IOUtils.GetTextureData(appPersistPath + "/Images/" + PngCache[id].FileName);
                }
                return PngCache[id].Texture;
            }
            return null;
        }

        public void ClearAllTextureReferences()
        {
            foreach (KeyValuePair<string, CacheTextureData> kvp in PngCache)
            {
                kvp.Value.Texture =  null;
            }
        }
    }
}
