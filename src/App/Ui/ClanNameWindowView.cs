/*
 * Exposes the clan name input and its buttons. Its helpers recolour the typed text, and set the OK
 * button's interactivity and grayscale together so a disabled button looks grey.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ClanNameWindowView : Window
    {
        public InputField InputNameField;
        public CButton BtnOk, BtnClose;
        
        public void SetNameColor(Color newColor)
        {
            var color = InputNameField.textComponent.color;
            color = newColor;
            InputNameField.textComponent.color = color;
        }

        public void SetBtnInteractibility(bool state)
        {
            BtnOk.interactable = state;
            BtnOk.SetGrayscale(state ? 0 : 1);
        }
    }
}
