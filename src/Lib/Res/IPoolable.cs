/*
 * Holds the state a pooled object carries: its container transform, two pool flags and a Reset
 * hook.
 */
using UnityEngine;

namespace Lib.Res
{
    public interface IPoolable
    {
        Transform ContainerTransform { get; set; }
        bool FreeInPool { get; set; }
        bool UsingPoolSystem { get; set; }

        void Reset();
    }
}
