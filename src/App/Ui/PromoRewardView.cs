/*
 * Reward window layout with an OK button and a panel that collects item cards.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui {
    public class PromoRewardView : Window
    {
        public CButton BtnOK;
        [SerializeField]
        private RectTransform pnlItems;

        public void AddItem(GameObject item)
        {
            RectTransform itemRect = item.GetComponent<RectTransform>();
            // SetParent keeps world placement by default, so scale and local position are reset
            // afterwards to sit the card cleanly in the panel.
            itemRect.SetParent(pnlItems);
            itemRect.localScale = Vector3.one;
            itemRect.localPosition = Vector3.zero;
        }
    }
}
