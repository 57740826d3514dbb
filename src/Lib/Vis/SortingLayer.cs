using UnityEngine;

namespace Lib.Vis
{
    /// <summary>
    /// Puts every renderer under its object into one sorting layer, and remembers which, so that
    /// objects made under it later can follow
    /// </summary>
    public class SortingLayer : MonoBehaviour
    {
        public string sortingLayerName;

        public void ApplySortingLayer(string layerName)
        {
            sortingLayerName = layerName;
            Utils.SetSortingLayer(gameObject, layerName);
        }
    }
}
