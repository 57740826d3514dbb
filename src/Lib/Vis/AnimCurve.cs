using UnityEngine;

namespace Lib.Vis
{
    /// <summary>
    /// A curve set up on a prefab, so code can load and play it
    /// </summary>
    public class AnimCurve : MonoBehaviour
    {
        public AnimationCurve Curve = new AnimationCurve();

        /// <summary>
        /// The smallest value among the curve's keys; 0 for a curve without keys.
        /// </summary>
        public float MinValue()
        {
            if (Curve.length == 0)
                return 0f;
            float min = Curve[0].value;
            for (int i = 1; i < Curve.length; i++)
                min = Mathf.Min(min, Curve[i].value);
            return min;
        }
    }
}
