using System.Collections.Generic;
using Lib.Ui.Comp;
using UnityEngine;

namespace App.Ui
{
    public class TauntView : MonoBehaviour
    {
        public CButton BtnTaunt;
        [SerializeField] private GameObject pnlSpeechBubble = null;

        /// <summary>
        /// The speech bubbles anim help controller.
        /// </summary>
        [SerializeField] private AnimationHelpController speechBubbleAnimHelpCntr = null;
        /// <summary>
        /// The speech buttons list.
        /// </summary>
        public List<CButton> SpeechButtons = null;
        /// <summary>
        /// The speak bubble closer.
        /// </summary>
        [SerializeField] private CButton speechBubbleCloser;
        /// <summary>
        /// The pnl speech bubble animator component.
        /// </summary>
        private Animator speechBubbleAnimator = null;
        private void Awake()
        {
            // The panel starts hidden and the button disabled until InitSpeechBubble enables
            // taunting.
            pnlSpeechBubble.gameObject.SetActive(false);
            BtnTaunt.interactable = false;
        }

        public void InitSpeechBubble()
        {
            BtnTaunt.interactable = true;
            speechBubbleAnimator = pnlSpeechBubble.GetComponent<Animator>();
            BtnTaunt.onClick.AddListener(ShowHideSpeakBubble);
            
            // Closing runs through the animator's "Close" trigger; the panel is deactivated only
            // when that animation ends.
            speechBubbleAnimHelpCntr.OnAnimEnd = () =>
            {
                pnlSpeechBubble.gameObject.SetActive(false);
            };
            speechBubbleCloser.onClick.AddListener(() =>
            {
                speechBubbleAnimator.SetTrigger("Close");
            });
        }


        /// <summary>
        /// Shows/Hide speech bubble buttons due to speech bubble open state.
        /// </summary>
        public void ShowHideSpeakBubble()
        {
            // Toggles the panel: an open panel plays its close animation and a closed one opens at
            // once.
            if (pnlSpeechBubble.activeSelf)
            {
                this.speechBubbleAnimator.SetTrigger("Close");
            }
            else
            {
                pnlSpeechBubble.SetActive(true);
            }
        }
    }
}
