using UnityEngine;

namespace App.Map {
    /// <summary>
    /// A streamer cache that stores nothing. The constructor ignores its arguments so it matches
    /// the signature of MapSpriteStreamerCache.
    /// </summary>
    public class SpriteStreamerNoCache : ISpriteStreamerCache {

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="cache">Cache decorate</param>
        public SpriteStreamerNoCache(Map map, Lib.Vis.ISpriteCache cache) {        
        }

        /// <summary>
        /// Called on new chunk sprite loaded
        /// </summary>
        public void OnSpriteLoaded(string name, Sprite sprite, Vector3 position, Vector2 size) {
            //do nothing
        }

        /// <summary>
        /// Called on chunk unloaded
        /// </summary>
        public void OnSpriteUnloaded(string name, Vector3 position, Vector2 size) {
            //do nothing
        }

        /// <summary>
        /// Always null, so every chunk has to be loaded again.
        /// </summary>
        public Sprite GetSprite(string name) {
            return null;
        }
    }
}
