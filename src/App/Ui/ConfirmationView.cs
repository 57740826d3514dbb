/*
 * Holds the cancel and OK buttons and the message label of the confirmation window.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ConfirmationView : Window
    {
        public CButton BtnCancel, BtnOK;
        public Text Text;
    }
}
