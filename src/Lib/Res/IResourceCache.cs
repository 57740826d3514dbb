/*
 * Caches GameObjects by name. An entry can come from a given object, a load by name, or a
 * coroutine load. The cache supports lookup and key listing, and clears everything, one id, or all
 * but a keep list.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Res
{
    public interface IResourceCache
    {
        void Clear(List<string> keepList = null);
        void Clear(string id);
        GameObject Cache(string name, GameObject obj);
        GameObject Cache(string name);
        IEnumerator CacheAsync(string prefabPath, Action<GameObject> onFinished);
        GameObject Get(string name);
        List<string> GetKeys();
        void Log();
    }
}
