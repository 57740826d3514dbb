/*
 * Pause menu layout: Continue and Home buttons for the controller and three optional star-hint
 * labels. On init the rect is stretched to its anchored area.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace App.Ui {   
    public class PauseMenuView : Window {

        public CButton BtnContinue;
        public CButton BtnHome;

        [SerializeField]
        private Text lblStarHint1;
        [SerializeField]
        private Text lblStarHint2;
        [SerializeField]
        private Text lblStarHint3;

        public override void Init(object param) {
            base.Init(param);
            RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
            // Zeroing both offsets makes the rect fill its anchored area exactly.
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }

        public void SetStarsHints(string hint1, string hint2, string hint3) {
            // Each hint label may be absent from the prefab; a missing one is skipped without
            // error and its hint is dropped.
            if (this.lblStarHint1 != null) this.lblStarHint1.text = hint1;
            if (this.lblStarHint2 != null) this.lblStarHint2.text = hint2;
            if (this.lblStarHint3 != null) this.lblStarHint3.text = hint3;
        }      
    }
}
