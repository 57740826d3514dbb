/*
 * Fills the narrator window. It mirrors the layout for the UP_RIGHT placement, sets the text,
 * shows one emotion object from a list and toggles the tap-to-continue label. On open it stretches
 * itself over its anchors and takes its own canvas sorting.
 */
using Lib.Ui;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Lib.Ui.Comp;


namespace App.Ui
{


    public class NarratorView : Lib.Ui.Window
    {
        [SerializeField]
        private GameObject mainPanel;
        [SerializeField]
        private Text text;
        [SerializeField]
        private Text lblTapToContinue;
        /// <summary>
        /// Indexed by NaratorEmotion value: entry 0 belongs to HAPPY and entry 4 to FEAR.
        /// </summary>
        [SerializeField]
        private List<GameObject> emotions;
        public CButton Button;

        public void Init(NarratorController.NaratorType type, NarratorController.NaratorEmotion emotion, string txt, bool tapToContinue)
        {
            if (type == NarratorController.NaratorType.UP_RIGHT)
            {
                text.text = txt;
                // A -1 X scale mirrors the panel, and the text and label also get -1. The other
                // placements leave whatever scale is already set.
                mainPanel.transform.localScale = new Vector3(-1, 1, 1);
                text.transform.localScale = new Vector3(-1, 1, 1);
                lblTapToContinue.transform.localScale = new Vector3(-1, 1, 1);
            }
            text.text = txt;
            SetNarratorEmotion(emotions, emotion);
            lblTapToContinue.gameObject.SetActive(tapToContinue);
        }

        private void SetNarratorEmotion(List<GameObject> list, NarratorController.NaratorEmotion emotion)
        {

            for (int i = 0; i < list.Count; i++)
            {
                // Only the entry whose index equals the enum value stays active. For example,
                // NEUTRAL (1) shows emotions[1] and hides the rest.
                list[i].SetActive((i == (int)emotion));
            }
        }

        protected override void OnOpen()
        {
            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
            // Zero offsets pin all four edges to the anchors.
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            Canvas cv = gameObject.GetComponent<Canvas>();
            if (cv != null)
            {
                // Lets this Canvas use its own sorting order instead of inheriting its parent's.
                cv.overrideSorting = true;
            }
        }

    }
}
