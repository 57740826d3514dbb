/*
 * Holds the references of the battle screen UI and applies simple visual changes to them: placing
 * unit buttons into slots, switching the auto-play and pause graphics, and hiding the game
 * controls. SetParent makes the view sit against its new parent.
 */
using System.Collections.Generic;
using App.Battle;
using App.Vis;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class GameSceneView : Lib.Ui.UiSceneView
    {
        public CButton BtnPause;
        public CButton BtnAutoPlay;
        public List<RectTransform> UnitSlots;
        public Slider TimeSlider;

        [SerializeField]
        private GameObject imgAutoPlayActive;
        [SerializeField]
        private GameObject imgAutoPlayInactive;
        [SerializeField]
        private GameObject pnlUnits;

        [SerializeField] private Image imgPause;
        [SerializeField] private Sprite sprPauseOff;
        [SerializeField] private Sprite sprPauseOn;

        /// <summary>
        /// Next free index into UnitSlots. Each AddUnit call advances it, so at most
        /// UnitSlots.Count units can be added before indexing fails.
        /// </summary>
        private int unitCnt;

        public override void SetParent(RectTransform parent)
        {
            base.SetParent(parent);

            // After reparenting, scale and position are reset and the rect offsets are set
            // relative to the parent's anchors.
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;

            (transform as RectTransform).offsetMin = Vector2.zero;
            (transform as RectTransform).offsetMax = Vector2.one;
        }

        public void AddUnit(BattleButtonView view, Vector3 pos)
        {
            // The local scale is saved and restored because SetParent keeps the world transform
            // and would otherwise change the local scale to compensate for the slot's scale.
            Vector3 scale = view.transform.localScale;

            view.transform.SetParent(UnitSlots[unitCnt]);

            view.transform.localScale = scale;
            view.transform.localPosition = pos;

            unitCnt++;
        }

        /// <summary>
        /// The two images are switched so that exactly one of them is shown.
        /// </summary>
        public void SetAutoPlay(bool state) {
            imgAutoPlayActive.SetActive(state);
            imgAutoPlayInactive.SetActive(!state);
        }

        public virtual void HideGameUI() {
            pnlUnits.SetActive(false);
            BtnPause.gameObject.SetActive(false);
            BtnAutoPlay.gameObject.SetActive(false);
        }

        public void Pause(bool state) {
            imgPause.sprite = state ? sprPauseOn : sprPauseOff;
        }
    }
}
