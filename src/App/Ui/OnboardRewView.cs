/*
 * Window that shows an onboarding reward's coin and gem amounts as text. It is stretched to its
 * anchored area on init and exposes an OK button for a controller to wire.
 */
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Lib.Ui;
using Lib.Ui.Comp;

namespace App.Ui
{
    public class OnboardRewView : Window
    {
        // The confirmation button.
        public CButton BtnOK;
        [SerializeField]
        private Text lblCoins;
        [SerializeField]
        private Text lblGems;

        public override void Init(object param)
        {
            base.Init(param);
            RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
            // Zeroing both offsets makes the rect match its anchors exactly; with full-stretch
            // anchors it fills the parent.
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }

        public void Initialize(int coins,int gems)
        {
            // Amounts use plain int formatting, so 1500 shows as "1500" with no separators.
            this.lblCoins.text = coins.ToString();
            this.lblGems.text = gems.ToString();
        }
    }
}
