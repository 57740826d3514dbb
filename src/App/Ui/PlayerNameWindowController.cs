/*
 * Lets the player choose a nickname. Every edit is checked against a pattern, which colours the
 * text red and disables Continue while the name is invalid. Finishing an edit strips spaces and
 * restores the current name if the result is invalid or empty. Continue sends the name to the
 * server only when it is valid and differs from the current one, with a loading overlay until the
 * response arrives. A rejected nick then shows a message box; otherwise the window closes. Back
 * closes without saving.
 */
using App.Net.Api;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace App.Ui
{
    public class PlayerNameWindowController : Lib.Ui.WindowController
    {
        private bool validName;
        private PlayerNameWindowView view;

        protected override void Awake()
        {
            base.Awake();
            // The view is fetched in Awake so it exists before Init wires its listeners.
            view = GetComponent<PlayerNameWindowView>();
        }

        public override void Init(object param)
        {
            // Starts valid because the field is filled from the current name, or left empty,
            // rather than from user input.
            validName = true;
            SetCurrentPlayerName();

            view.InputNameField.onValueChanged.AddListener((x) => { OnValueChanged(view.InputNameField.text); });
            view.InputNameField.onEndEdit.AddListener((x) => { OnEndEdit(view.InputNameField.text); });
            view.BtnContinue.onClick.AddListener(() => { OnContinueClick(); });
            // Continue starts disabled; the first valid edit enables it.
            view.SetBtnInteractibility(false);

            view.BtnBack.BackKeyClick = true;
            view.BtnBack.InjectUiContext(Context);
            view.BtnBack.onClick.AddListener(() => {
                Context.WindowManager.CloseWindow(Name, false);
            });
        }

        //--------------------------------------
        private void OnContinueClick()
        {
            // A null current name compares as empty, so an unchanged name, or an empty field with
            // no name, sends nothing.
            string nick = Context.User.Name ?? string.Empty;

            if (validName && !nick.Equals(view.InputNameField.text))
            {
                Root.Instance.UiManager.ShowNetActionLoading(false);
                Context.User.Actions.UpdateUserAvatar(view.InputNameField.text, Context.User.Customization.SpriteOptions, OnUpdateAvatarResponse);
            }
        }

        private void OnUpdateAvatarResponse(UpdateUserAvatarResponse resp)
        {
            // The name-changed event is sent on every response, rejected or not, and carries
            // Context.User.Name as it reads at response time.
            new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.PlayerNameChanged, Context.User.Name).Send();

            Root.Instance.UiManager.HideNetActionLoading();
            if (resp.NickRejected)
            {
                UiMessageBox.OpenMessage(string.Empty, Context.TextManager.GetText("STR_WRONG_NICKNAME"), null, false, MessageController.FontType.NORMAL);
            }
            else
            {
                Context.WindowManager.CloseWindow(Name, false);
            }
            
        }

        private void OnValueChanged(string name)
        {
            validName = ValidateName(name);
            // The same flag drives the text colour and the button, so they always agree.
            view.SetNameColor(validName ? UnityEngine.Color.black : UnityEngine.Color.red);
            view.SetBtnInteractibility(validName);
        }

        private void OnEndEdit(string name)
        {
            // Only spaces are stripped: "Ab c" becomes "Abc", while tabs and other whitespace
            // stay.
            name = name.Replace(" ", string.Empty);
            view.InputNameField.text = name;
            // An invalid or empty result falls back to the current name, or to an empty field
            // showing the hint placeholder.
            if (validName == false || string.IsNullOrEmpty(name) == true)
            {
                SetCurrentPlayerName();
            }
        }
        
        private bool ValidateName(string name)
        {
            // A letter first, then one or more letters, digits or underscores, so at least two
            // characters. "a1" passes; "a" and "1a" fail.
            string RegularExpression = "^[A-Za-z][A-Za-z0-9_]+$";
            Regex reg = new Regex(RegularExpression);
            bool isMatch = reg.IsMatch(name);
            return isMatch;
        }

        private void SetCurrentPlayerName()
        {
            // The STR_NAME text becomes the placeholder only when there is no current name;
            // otherwise the placeholder repeats that name.
            string playerHintText = Context.TextManager.GetText("STR_NAME");
            if (!string.IsNullOrEmpty(Context.User.Name))
            {
                playerHintText = Context.User.Name;
                view.InputNameField.text = playerHintText;
            }
            else
            {
                view.InputNameField.text = string.Empty;
            }
            view.InputNameField.placeholder.GetComponent<Text>().text = playerHintText;
        }

    }
}
