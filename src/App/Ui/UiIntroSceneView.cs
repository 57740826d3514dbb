/*
 * Intro scene view that, when attached to a parent, resets its scale and position and sets its
 * rect offsets relative to the parent's anchors.
 */
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public class UiIntroSceneView : UiSceneView
    {
        public override void SetParent(RectTransform parent)
        {
            base.SetParent(parent);

            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;

            (transform as RectTransform).offsetMin = Vector2.zero;
            (transform as RectTransform).offsetMax = Vector2.one;
        }
    }
}
