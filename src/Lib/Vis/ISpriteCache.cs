using UnityEngine;

namespace Lib.Vis
{
    /// <summary>
    /// Get already returns null for missing names, so calling Get alone avoids a second lookup
    /// through Exists.
    /// </summary>
    public interface ISpriteCache
    {
        /// <summary>
        /// Caches sprite under name
        /// </summary>
        /// <param name="name">Cached sprite name</param>
        /// <param name="sprite">Sprite for caching</param>
        void Cache(string name, Sprite sprite);
        void Remove(string name);
        void Clear();

        /// <summary>
        /// Returns cached sprite
        /// </summary>
        /// <param name="name">Cached sprite name</param>
        /// <returns>Cached sprite null if doesn't exists</returns>
        Sprite Get(string name);

        /// <summary>
        /// Checks if sprite with given name exists in cache
        /// </summary>
        /// <param name="name">Cached sprite name</param>
        /// <returns>True if sprite exists in cache</returns>
        bool Exists(string name);
    }
}
