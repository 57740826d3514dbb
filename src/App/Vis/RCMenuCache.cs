/*
 * Keeps one static sprite cache per menu Section, keyed by the section's enum name, for the whole
 * program run. Callers fetch a section's cache directly, or search every section for a sprite
 * name. PoolCards asks the shared object pool to create pools for a card prefab.
 */
using App.Vis;
using Lib.Res;
using Lib.Vis;
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis
{
    public class RCMenuCache
    {
        public enum Section
        {
            Map,
            Shop,
            Pvp,
            Items,
            Others,
        }

        /// <summary>
        /// Every Section member has an entry, so lookups by section always find a cache.
        /// </summary>
        private static Dictionary<string, ISpriteCache> cacheSections = new Dictionary<string, ISpriteCache>()
        {
            { Section.Map.ToString(), new SpriteCache() },
            { Section.Shop.ToString(), new SpriteCache() },
            { Section.Pvp.ToString(), new SpriteCache() },
            { Section.Items.ToString(), new SpriteCache() },
            { Section.Others.ToString(), new SpriteCache() },
        };

        public static Dictionary<string, ISpriteCache> CachedSections
        {
            get
            {
                return cacheSections;
            }
        }

        public static ISpriteCache GetCache(Section section)
        {
            return cacheSections[section.ToString()];
        }

        public static Sprite GetSpriteFromCache(Section section, string name)
        {
            return cacheSections[section.ToString()].Get(name);
        }

        /// <summary>
        /// Returns the sprite from whichever section cache, in dictionary iteration order, first
        /// reports the name, or null when no cache has it.
        /// </summary>
        public static Sprite GetSpriteFromCache(string name)
        {
            foreach (var item in cacheSections)
            {
                if (item.Value.Exists(name))
                {
                    return item.Value.Get(name);
                }
            }
            return null;
        }

        public static void PoolCards(GameObject prefab)
        {
            // Issues the same CreatePool request 40 times for one prefab.
            for (int i = 0; i < 40; i++)
            {
                Root.Instance.Res.ObjectPool.CreatePool(prefab, 40, 50);
            }
        }

        public static void CacheMostlyUsedWindows()
        {
        }

        public static void ClearMostlyUsedWindows()
        {
        }
    }
}
