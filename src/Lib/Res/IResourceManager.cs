using System;
using System.Collections;
using UnityEngine;
using Lib.Res.Ab;

namespace Lib.Res
{
    /// <summary>
    /// This exposes the ObjectPool and ResourceCache classes rather than the IObjectPool and
    /// IResourceCache interfaces, so callers depend on those classes.
    /// </summary>
    public interface IResourceManager
    {
        IAssetBundleManager ABundles { get; }
        bool UseABCache { get; set; }
        ObjectPool ObjectPool { get; }
        ResourceCache PrefabCache { get; }
        ExternTextureManager ExTextureLoader { get; }

        /// <summary>
        /// Instantiates GameObject from assets
        /// </summary>
        /// <exception cref="ResourceException">When prefab is null!</exception>
        /// <param name="prefabPath">Resource path</param>
        /// <returns>Instantiated GameObject</returns>
        GameObject Instantiate(string prefabPath);
        /// <summary>
        /// T appears only in the return type, so callers must always name it explicitly. A literal
        /// Instantiate(null) binds to Instantiate(string), because the GameObject overload would
        /// need its default filled in.
        /// </summary>
        T Instantiate<T>(string prefabPath) where T : MonoBehaviour;

        /// <summary>
        /// Instantiates from prefab
        /// </summary>
        /// <exception cref="ResourceException">When prefab is null!</exception>
        /// <param name="prefab">Prefab GameObject</param>
        GameObject Instantiate(GameObject prefab, bool useObjectPool = true, Transform parent = null);

        void DestroyGameObject(GameObject gobj);

        /// <summary>
        /// Loads GameObject from resources (asynchronously)
        /// </summary>
        /// <exception cref="ResourceException">If can't find object on path</exception>
        /// <param name="prefabPath">Resource path</param>
        /// <param name="onFinished">Callback after loading</param>
        /// <param name="localAsync">True if normal unity method resource loading method is to be used.</param>
        IEnumerator LoadPrefab(string prefabPath, Action<GameObject> onFinished, bool localAsync = false);

        /// <summary>
        /// Loads GameObject from resources
        /// </summary>
        /// <exception cref="ResourceException">If can't find object on path</exception>
        /// <param name="prefabPath">Resource path</param>
        GameObject LoadPrefab(string prefabPath);

        /// <summary>
        /// The bytes or the error come back only through the two callbacks, never as a return
        /// value.
        /// </summary>
        IEnumerator LoadFromStreamingAssetPath(string path, Action<byte[]> onFinished, Action<string> err);
        
        /// <summary>
        /// The constraint limits T to UnityEngine.Object types, so plain C# classes and structs
        /// cannot be loaded this way.
        /// </summary>
        T Load<T>(string path) where T : UnityEngine.Object;

        /// <summary>
        /// The loaded asset arrives only through onFinished, and T has the same UnityEngine.Object
        /// limit as Load.
        /// </summary>
        IEnumerator LoadAsync<T>(string path, Action<T> onFinished) where T : UnityEngine.Object;
    }
}
