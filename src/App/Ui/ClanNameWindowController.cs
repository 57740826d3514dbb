/*
 * Collects a clan name in a popup and passes it to the OnCreateNewClan callback when OK is
 * pressed. Every text change validates the name against a pattern and updates the text colour and
 * the OK button. Ending an edit strips spaces and resets the placeholder when the name is invalid
 * or empty. OK closes the window whether or not the callback ran.
 */
using System;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

namespace App.Ui
{
    public class ClanNameWindowController : Lib.Ui.WindowController
    {
        public Action<string> OnCreateNewClan;
        private bool validName;
        private ClanNameWindowView view;

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<ClanNameWindowView>();
        }

        public override void Init(object param)
        {
            // validName starts true, but the OK button starts disabled, so OK becomes usable only
            // after an edit has validated the text.
            validName = true;
            SetDefaultClanName();
            // Both listeners read the field's current text instead of the event argument.
            view.InputNameField.onValueChanged.AddListener((x) => OnValueChanged(view.InputNameField.text));
            view.InputNameField.onEndEdit.AddListener((x) => OnEndEdit(view.InputNameField.text));
            view.BtnOk.onClick.AddListener(OnOkClick);
            view.SetBtnInteractibility(false);
            view.BtnClose.onClick.AddListener(() =>
                {
                    Root.Instance.UiManager.WindowManager.CloseWindow(Name);
                });
        }

        private void OnOkClick()
        {
            // With no subscriber or an invalid name, OK only closes the window.
            if(OnCreateNewClan != null && validName)
            {
                OnCreateNewClan(view.InputNameField.text);
            } 
			
            Root.Instance.UiManager.WindowManager.CloseWindow(Name);
        }

        private void OnValueChanged(string name)
        {
            validName = ValidateName(name);
            view.SetNameColor(validName ? Color.black : Color.red);
            view.SetBtnInteractibility(validName);
        }
        
        private void OnEndEdit(string name)
        {
            //removing spaces
            name = name.Replace (" ", string.Empty);
            // Writing the trimmed text back to the field fires onValueChanged, which validates it
            // again. For example, a b becomes ab.
            view.InputNameField.text = name;

            if(!validName || string.IsNullOrEmpty(name ))
            {
                SetDefaultClanName();
            }
        }

        private bool ValidateName(string name)
        {
            // The name must be a letter followed by at least one more letter, digit or underscore.
            // For example, ab and a_1 pass, while a, 1ab and a-b fail.
            Regex reg = new Regex("^[A-Za-z][A-Za-z0-9_]+$");
            bool valid = reg.IsMatch(name);

            return valid;
        }

        private void SetDefaultClanName()
        {
            string defaultName ="My New Clan";
            // Only the placeholder changes; any typed text is left as it is.
            view.InputNameField.placeholder.GetComponent<Text>().text = defaultName;
        }
    }
}
