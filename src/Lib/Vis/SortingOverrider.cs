using UnityEngine;

namespace Lib.Vis
{
    /// <summary>
    /// Pins the renderers under it to the sorting order of a fixed 0..1 offset, on the same scale
    /// as the object it sits in
    /// </summary>
    public class SortingOverrider : MonoBehaviour
    {
        public float Offset01;

        public void Apply(System.Func<float, int> offset01ToOrder)
        {
            int order = offset01ToOrder(Offset01);
            foreach (var ren in GetComponentsInChildren<Renderer>(true))
                ren.sortingOrder = order;
        }
    }
}
