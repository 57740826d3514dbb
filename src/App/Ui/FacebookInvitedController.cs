/*
 * Shows the window for an invited player, with a title, a subtitle and one action button. If the
 * message needs a Facebook login step, the action opens the login window and calls OnLoginComplete
 * only on a successful login. Both buttons go through Close, which calls OnClose and then closes
 * the window.
 */
using System;
using UnityEngine;
using Lib.Ui.Comp;
using UnityEngine.SceneManagement;
using Lib.Ui;
using Lib.Res;
using TMPro;
using UnityEngine.UI;
using App.Db;
using App.Usr.Data;
using App.Usr.Data.Inbox;

namespace App.Ui {
	public class FacebookInvitedController : WindowController
	{
		FacebookInvitedView view = null;
		Param param = null;

		public class Param
        {
			public InviteRewardMessage Message;
			public Action OnLoginComplete;
			public Action OnClose;
		}
		
		public override void Init(object parameters) {
			view = View as FacebookInvitedView;
			param = parameters as Param;

			view.BtnBack.BackKeyClick = true;
			view.BtnBack.InjectUiContext(Context);

			view.BtnBack.onClick.AddListener(() => {
				Close();
			});

			view.BtnAction.onClick.AddListener(() => {
				// Without the login step, the action button only closes the window.
				if (param.Message.FacebookLoginStep)
                {
					FacebookLoginController.FacebookLoginParams loginParams = new FacebookLoginController.FacebookLoginParams()
                    {
						OnLoginComplete = (loginResult) =>
						{
							// Other login results do not call OnLoginComplete.
							if (loginResult == FacebookLoginFlow.FacebookLoginResult.OK)
							{
								param.OnLoginComplete.Invoke();
							}
						}
					};
					Root.Instance.UiManager.Context.WindowManager.OpenWindow(RCUiConfig.Window.FacebookLoginWindow, loginParams);
				}
				// Runs right after the login window opens, so this window does not wait for the
				// login result.
				Close();
			});

			view.LblTitle.text = Root.instance.Text.GetText("STR_INVITED_MESSAGE_TITLE");
			view.LblSubtitle.text = Root.instance.Text.GetText("STR_INVITED_MESSAGE_SUBTITLE");

			// The button shows the login reward's soft amount during the login step and otherwise
			// the message reward's soft amount.
			if (param.Message.FacebookLoginStep)
            {
				view.LblAction.text = Root.instance.Text.GetText("STR_INVITED_MESSAGE_LOGIN_BUTTON", "value", param.Message.RewardForLogin.Soft.ToString());
			}
            else
            {
				view.LblAction.text = Root.instance.Text.GetText("STR_INVITED_MESSAGE_CLAIM_BUTTON", "value", param.Message.Reward.Soft.ToString());
			}
		}

		void Close() {
			// OnClose must be set, because it is called without a null check on every close.
			param.OnClose.Invoke();
			Context.WindowManager.CloseWindow(name);
		}
	}
}
