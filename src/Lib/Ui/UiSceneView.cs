/*
 * Scene UI view that, on Start, resets its scale and zeroes both offsets, so its rect sits exactly
 * on its anchors.
 */
using UnityEngine;
using Core;

namespace Lib.Ui
{
    public class UiSceneView : Component
    {
        protected override void Start ()
        {
            base.Start ();

            RectTransform rt = transform as RectTransform;
            rt.localScale = Vector3.one;
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
        }
    }
}
