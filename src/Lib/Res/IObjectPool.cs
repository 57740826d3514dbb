/*
 * Defines a pool with one micro pool per prefab, created with initial and maximum counts. It can
 * shrink and can release everything except the given objects.
 */
using UnityEngine;

namespace Lib.Res
{
    public interface IObjectPool
    {
        Transform PoolTransform { get; set; }

        ObjectPool.IMicroPool GetMicroPool(GameObject prefab);
        bool CreatePool(GameObject prefab, int initialCount, int maxCount);
        void Shrink();
        void ReleaseAll(params GameObject[] except);
    }
}
