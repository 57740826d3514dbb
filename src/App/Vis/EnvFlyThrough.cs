using Lib.Vis;
using UnityEngine;

namespace App.Vis
{
    /// <summary>
    /// A camera flight over a battle environment: the path it follows and the zoom along the way.
    /// </summary>
    public class EnvFlyThrough : MonoBehaviour
    {
        public Spline FlySpline;
        public AnimCurve ZoomCurve;
    }
}
