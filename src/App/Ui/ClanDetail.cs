/*
 * A clan row in the search results: Key identifies the clan for the join button, and SetParent
 * places the row under a list container.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ClanDetail : Lib.Ui.Component
    {
        public string Key;
        public Text PositionTxt;
        public Text Name;
        public Text CountryTxt;
        public Text MemberCount;
        public Image Icon;
        public CButton JoinBtn;

        public override void SetParent(RectTransform parent)
        {
            // Assigning parent keeps the world transform, so scale and local position are reset
            // and both anchors are set to the parent's centre.
            this.transform.parent = parent;
            (this.transform as RectTransform).localScale = Vector3.one;
            (this.transform as RectTransform).localPosition = Vector3.zero;
            (this.transform as RectTransform).anchorMax = Vector2.one * 0.5f;
            (this.transform as RectTransform).anchorMin = Vector2.one * 0.5f;
        }
    }
}
