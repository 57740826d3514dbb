/*
 * Reports whether bounds overlap a widened x range; for 0..10 the test range becomes -5..17.5.
 */
using UnityEngine;

namespace App.Vis
{
    public static class SpriteRendererCuller
    {
        public static bool IsVisible(Bounds bounds, float xMin, float xMax)
        {
            xMin -= (xMax-xMin) / 2f;
            xMax += (xMax-xMin) / 2f;
            return !(bounds.max.x < xMin || bounds.min.x > xMax);
        }
    }
}
