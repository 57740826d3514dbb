/*
 * Window view for the trophy exchange: fills the trophy and gem count labels and hosts an event
 * object inside its content panel.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class TrophyExchangeView : Window
    {
        public CButton BtnClaim;

        [SerializeField] private Text lblTrophies;
        [SerializeField] private Text lblGems;
        [SerializeField] private RectTransform pnlContent;

        public void Init(int trophies, int gems)
        {
            // Counts show with an x prefix, so 150 trophies read "x150".
            this.lblTrophies.text = "x" + trophies;
            this.lblGems.text = "x" + gems;
        }

        public void AddEvent(GameObject item)
        {
            // The item must have a RectTransform. It becomes the panel's first child with reset
            // scale and position, and zeroed offsets put its edges on its anchors, so it fills the
            // panel when the anchors stretch.
            RectTransform blueprint = item.GetComponent<RectTransform>();
            blueprint.SetParent(pnlContent);
            blueprint.SetAsFirstSibling();
            blueprint.localScale = Vector3.one;
            blueprint.localPosition = Vector3.zero;
            blueprint.offsetMax = Vector2.zero;
            blueprint.offsetMin = Vector2.zero;
        }
    }
}
