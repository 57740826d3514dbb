/*
 * Runs the account recovery window. The recover button stays disabled until both the id and token
 * fields hold text. A click sends both values to the server while a loading indicator shows. On
 * success, the returned user id, session key and last response key replace the session's values,
 * saved tutorial and reset data are deleted, and the app restarts. On error, a message box reports
 * incorrect data. The back button, or the back key, closes the window by name.
 */
namespace App.Ui {

	using UnityEngine;
	using System.Collections;
	using UnityEngine.UI;

	using Lib.Ui;
	using App.Net.Api;
	using Lib.Ui.Comp;

	public class AccountRecoveryWindowController : WindowController {

		private AccountRecoveryWindowView view;

		protected override void Awake () {
		    base.Awake ();
		    this.view = GetComponent <AccountRecoveryWindowView>();
		}

		public override void Init (object param) {

			//Events
			this.view.InputIdField.onValueChanged.AddListener(x => {
				this.OnInputsChanged();
			});
			this.view.InputTokenField.onValueChanged.AddListener(x => { 
				this.OnInputsChanged();
			});
			this.view.BtnRecover.onClick.AddListener(() => {
				this.OnRecoverClick();
			});
			// Starts disabled because no input has changed yet; OnInputsChanged enables it once
			// both fields are filled.
			this.view.SetBtnInteractibility(false);
			
			//QuitEvents
            this.view.BtnBack.BackKeyClick = true;
            this.view.BtnBack.InjectUiContext(this.Context);
            this.view.BtnBack.onClick.AddListener(() => {
                this.Context.WindowManager.CloseWindow(this.Name);
            });
		}

		private void OnRecoverClick() {
			Root.Instance.UiManager.ShowNetActionLoading();
			Context.User.Actions.RecoverAccount(this.view.InputIdField.text, this.view.InputTokenField.text, this.OnRecoveryResponse);
		}

		private void OnRecoveryResponse(RecoverAccountResponse resp) {
			// The loading indicator is hidden before either branch, so it also goes away on error.
			Root.Instance.UiManager.HideNetActionLoading();
			if (resp.Error == null) {
				// The session takes the recovered credentials before Restart is called, so the
				// restart runs with them in place.
				Root.instance.Session.UserId = resp.UseKey;
				Root.instance.Session.SessionKey = resp.UseSessionKey;
				Root.instance.Session.Queue.UpdateLastResponseId(resp.LastResponseKey);

				Root.instance.UiManager.Tutorial.DeleteSavedTutorial();
                ResetCallback.DeleteSavedData();
				Root.instance.Restart();
			} else {
				var title = Root.Instance.Text.GetText("STR_RECOVER_ACCOUNT");
				var text = Root.Instance.Text.GetText("STR_ACCOUNT_RECOVERY_INCORRECT_DATA");
				UiMessageBox.OpenMessage(title, text);
			}
		}

		private void OnInputsChanged() {
			// Only an exactly empty string counts as missing, so a field holding only spaces still
			// enables the button.
			this.view.SetBtnInteractibility(!this.view.InputIdField.text.Equals(string.Empty) &&
				!this.view.InputTokenField.text.Equals(string.Empty));
		}

	}
}
