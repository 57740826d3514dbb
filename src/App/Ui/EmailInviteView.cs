/*
 * Places new email rows under the main panel and toggles the send button. AddMailInput resets
 * scale to one and local position to zero after reparenting. ActivateSendBtn sets the button's
 * interactivity and grayscale together and passes the inverse state as the second grayscale
 * argument.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;


namespace App.Ui
{
    public class EmailInviteView : Window
    {

        public CButton BtnSendInvite, BtnBack;
        [SerializeField]
        private RectTransform mainPanelRT;

        public void AddMailInput(GameObject item)
        {
            RectTransform rt = item.GetComponent<RectTransform>();
            rt.SetParent(mainPanelRT);
            rt.localScale = Vector3.one;
            rt.localPosition = Vector3.zero;
        }

        public void ActivateSendBtn(bool state)
        {
            BtnSendInvite.Interactable = state;
            BtnSendInvite.SetGrayscale(state ? 0 : 1, !state);
        }
    }
}
