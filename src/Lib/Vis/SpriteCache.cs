/*
 * Holds sprites by name in one dictionary: Cache stores or replaces, Get and Exists look up, and
 * nothing here loads or frees a sprite.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Vis
{
    /// <summary>
    /// Sprites kept by name in memory
    /// </summary>
    public class SpriteCache : ISpriteCache
    {
        private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public void Cache(string name, Sprite sprite)
        {
            // A name cached again overwrites the earlier sprite instead of throwing.
            sprites[name] = sprite;
        }

        public void Remove(string name)
        {
            sprites.Remove(name);
        }

        public void Clear()
        {
            sprites.Clear();
        }

        public Sprite Get(string name)
        {
            Sprite sprite;
            // A name not cached leaves sprite null, so Get returns null.
            sprites.TryGetValue(name, out sprite);
            return sprite;
        }

        public bool Exists(string name)
        {
            return sprites.ContainsKey(name);
        }
    }
}
