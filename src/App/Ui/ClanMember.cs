/*
 * A member row with position, name and trophy texts, placed under a list container by SetParent.
 */
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ClanMember : Lib.Ui.Component
    {
        public Text MemberPositionTxt;
        public Text MemberNameTxt;
        public Text MemberTrophiesTxt;

        public override void SetParent(RectTransform parent)
        {
            // Same placement as ClanDetail: after reparenting, scale is one, local position is
            // zero and the anchors sit at the centre.
            this.transform.parent = parent;
            (this.transform as RectTransform).localScale = Vector3.one;
            (this.transform as RectTransform).localPosition = Vector3.zero;
            (this.transform as RectTransform).anchorMax = Vector2.one*0.5f;
            (this.transform as RectTransform).anchorMin = Vector2.one*0.5f;
        }
    }
}
