/*
 * Wraps a sprite cache so that streamed map sprites are kept only near the selected mission. A
 * sprite is cached on load, and left in the cache on unload, only while it overlaps an area the
 * size of the camera view placed at the selected mission's position. Lookups pass straight through
 * to the wrapped cache.
 */
using UnityEngine;

namespace App.Map {
    public class MapSpriteStreamerCache : ISpriteStreamerCache {

        Map map;
        Lib.Vis.ISpriteCache cache;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="cache">Cache decorate</param>
        public MapSpriteStreamerCache(Map map, Lib.Vis.ISpriteCache cache) {
            this.map = map;
            this.cache = cache;
        }

        public void OnSpriteLoaded(string name, Sprite sprite, Vector3 position, Vector2 size) {

            map.GetSelectedMission();

            // Lets cache only selected mission minechunks
            if (map.SelectedMission != null && Lib.Vis.Utils.IsOverlap(map.SelectedMission.transform.position, new Vector2(map.mapCamera.Width, map.mapCamera.Height), position, size))
                cache.Cache(name, sprite);
        }

        /// <summary>
        /// Removes the sprite unless it still overlaps the selected mission's area, so chunks
        /// around that mission stay cached after they leave the screen; with no selected mission
        /// every unloaded sprite is removed.
        /// </summary>
        public void OnSpriteUnloaded(string name, Vector3 position, Vector2 size) {

            // Lets left in cache only selected mission minechunks
            if (map.SelectedMission == null || !Lib.Vis.Utils.IsOverlap(map.SelectedMission.transform.position, new Vector2(map.mapCamera.Width, map.mapCamera.Height), position, size))
                cache.Remove(name);
        }

        /// <summary>
        /// Returns whatever the wrapped cache holds under this name.
        /// </summary>
        public Sprite GetSprite(string name) {
            return cache.Get(name);
        }
    }
}
