/*
 * Holds the references to the invited window's action and back buttons and its three labels.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class FacebookInvitedView : Window
    {
        public CButton BtnAction;
        public CButton BtnBack = null;

        public TextMeshProUGUI LblTitle = null;
        public TextMeshProUGUI LblSubtitle = null;
        public TextMeshProUGUI LblAction = null;
    }
}
