/*
 * Window view for gift offers; AddEvent puts a loaded offer prefab inside the content panel.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine.UI;
using UnityEngine;

namespace App.Ui
{
    public class GiftMessageView : Window
    {
        public CButton BtnClaim;
        [SerializeField]
        RectTransform pnlContent = null;

        public void AddEvent(GameObject item)
        {
            // The item must have a RectTransform; after reparenting, zero offsets stretch it to
            // fill pnlContent's anchors at unit scale.
            RectTransform rt = item.GetComponent<RectTransform>();
            rt.SetParent(pnlContent);
            rt.localScale = Vector3.one;
            rt.localPosition = Vector3.zero;
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
        }
    }
}
