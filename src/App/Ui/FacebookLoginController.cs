/*
 * A window asking the player to log in with Facebook. Init takes the FacebookLoginParams given, or
 * defaults with AutoFindFriend false and no callback when the param is null. It then fills the
 * localised texts and wires Back to Cancel and Login to Login. Cancel closes the window and
 * reports FAILED. Login closes it and starts a FacebookLoginFlow, whose result
 * OnFacebookFlowResult forwards to OnLoginComplete. On OK it first opens the friends window when
 * AutoFindFriend is set.
 */
using System;
using UnityEngine;
using Lib.Ui;

namespace App.Ui
{
	public class FacebookLoginController : WindowController 
	{		
		private FacebookLoginView loginView;
		FacebookLoginParams loginParams;
		public override void Init (System.Object param)
		{
			if(param != null)
			{
				loginParams = param as FacebookLoginParams;
			}
			else
			{
				loginParams = new FacebookLoginParams();
			}
			loginView = View as FacebookLoginView;
			loginView.Init();

						loginView.BtnBack.BackKeyClick = true;
						loginView.BtnBack.InjectUiContext(Context);
						loginView.BtnBack.onClick.AddListener(Cancel);
			loginView.BtnLogin.onClick.AddListener(Login);

			this.loginView.lblTitle.text = Context.TextManager.GetText("STR_LOGIN_WITH_FACEBOOK");
			this.loginView.lblDesc1.text = Context.TextManager.GetText("STR_FACEBOOK_LOGIN_PROTECT_ACCOUNT");
			this.loginView.lblDesc2.text = Context.TextManager.GetText("STR_FACEBOOK_LOGIN_ANY_DEVICE");
			this.loginView.lblDesc3.text = Context.TextManager.GetText("STR_FACEBOOK_LOGIN_PLAY_WITH_FRIENDS");
			this.loginView.lblDesc4.text = Context.TextManager.GetText("STR_FACEBOOK_LOGIN_WE_DONT_POST");
		}

		public void Cancel()
		{
			Context.WindowManager.CloseWindow(this.name, false);
			if(loginParams.OnLoginComplete != null)
			{
				loginParams.OnLoginComplete(FacebookLoginFlow.FacebookLoginResult.FAILED);
			}
		}

		public void Login()
		{
			// The window closes before the flow starts. The flow still reaches this controller
			// through the OnResult subscription on the flow object.
			Context.WindowManager.CloseWindow(this.name, true);
			FacebookLoginFlow loginFlow = new FacebookLoginFlow(Context);
			loginFlow.OnResult += OnFacebookFlowResult;
			loginFlow.Start();
		}

		private void OnFacebookFlowResult(FacebookLoginFlow.FacebookLoginResult result)
		{
			switch(result)
			{
			case FacebookLoginFlow.FacebookLoginResult.FAILED:
				break;
			case FacebookLoginFlow.FacebookLoginResult.OTHER_ACCOUNT_LOADED:
				break;
			case FacebookLoginFlow.FacebookLoginResult.OK:
				if(loginParams.AutoFindFriend)
				{
					Context.WindowManager.OpenWindow("FacebookFriendsWindow");
				}
				break;
			}
			// Runs for every result. On OK it runs after the friends window has been opened.
			if(loginParams.OnLoginComplete != null)
			{
				loginParams.OnLoginComplete(result);
			}
		}

		public class FacebookLoginParams
		{
			public bool AutoFindFriend;
			public Action<FacebookLoginFlow.FacebookLoginResult> OnLoginComplete;
		}
	}
}
