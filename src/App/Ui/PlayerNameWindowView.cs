/*
 * Name-entry layout: the input field, Continue and Back buttons, and helpers that tint the typed
 * text and switch Continue's interactability and grey look together.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class PlayerNameWindowView : Window
    {
        public InputField InputNameField;
        public CButton BtnContinue;
        public CButton BtnBack;
        
        public void SetNameColor(Color newColor)
        {
            Color copyColor = InputNameField.textComponent.color;
            copyColor = newColor;
            InputNameField.textComponent.color = copyColor;
        }

        public void SetBtnInteractibility(bool state)
        {
            BtnContinue.interactable = state;
            // Grayscale 1 when disabled and 0 when enabled, so the look always follows the
            // interactable state.
            BtnContinue.SetGrayscale(state ? 0 : 1, false);
        }
    }
}
