using UnityEngine;

namespace Lib.Vis
{
    /// <summary>
    /// Puts every renderer under its object into one sorting layer
    /// </summary>
    public class SortingLayer : MonoBehaviour
    {
        public void ApplySortingLayer(string layerName)
        {
            Utils.SetSortingLayer(gameObject, layerName);
        }
    }
}
