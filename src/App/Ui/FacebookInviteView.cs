/*
 * Holds the references to the invite window's buttons, labels and profile image, which
 * FacebookInviteController fills in and wires up.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class FacebookInviteView : Window
    {
        public CButton BtnAction = null;
        public CButton BtnBack = null;
        public TextMeshProUGUI LblAction = null;
        public TextMeshProUGUI LblTitle = null;
        public TextMeshProUGUI LblSubtitle = null;
        public Image ProfileImage = null;
        public GameObject ProfileImagePanel = null;
    }
}
