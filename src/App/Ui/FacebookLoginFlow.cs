/*
 * Runs a Facebook login and links the resulting token to the game account on the server, reporting
 * one FacebookLoginResult through OnResult. Start shows the loading overlay, logs out of Facebook
 * and requests read permissions. With no access token it reports FAILED; otherwise it sends the
 * token to the server. OnFacebookLoginAction handles the reply. A needed decision opens the
 * choose-profile window, whose answer OnProfileChosen maps to OK or OTHER_ACCOUNT_LOADED. A
 * returned user key shows a message that switches the session and restarts on confirm. Any other
 * reply reports OK.
 */
using System;
using UnityEngine;
using Lib.Ui;
using Facebook.Unity;
using App.Net.Api;
using Lib.Anal;
using System.Collections.Generic;

namespace App.Ui
{
	public class FacebookLoginFlow 
	{
		private UiContext Context;
		
		public FacebookLoginFlow(UiContext context)
		{
			this.Context = context;
		}
		
		/// <summary>
		/// Raised without a null check, so a subscriber must be attached before Start.
		/// </summary>
		public event Action<FacebookLoginResult> OnResult;
		
		public void Start()
		{
			Root.Instance.UiManager.ShowNetActionLoading();

			FB.LogOut();
			FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, (ILoginResult result) =>
              {
				if(result.AccessToken == null)
				{
					Root.Instance.UiManager.HideNetActionLoading();
					OnResult(FacebookLoginResult.FAILED);
					return;
				}
				// Sends the current token's user id and token string; the overlay stays up until
				// the server replies.
				Root.Instance.Session.User.Actions.FacebookLogin(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString, OnFacebookLoginAction);
        	});
		}
		
		private void OnFacebookLoginAction(FacebookLoginResponse resp)
		{
			Root.Instance.UiManager.HideNetActionLoading();
			if(resp.NeedsDecision)
			{
				FacebookChooseProfileController.QuestionParams questionParams = new FacebookChooseProfileController.QuestionParams();
				questionParams.CurrentId = Root.Instance.Session.UserProfile.Id;
				questionParams.CurrentLevel = Root.Instance.Session.UserProfile.Level.ToString();
				questionParams.CurrentName = Root.Instance.Session.UserProfile.Name;
				questionParams.PreviousId = resp.PreviousUserId;
				questionParams.PreviousName = resp.PreviousUserName;
				questionParams.PreviousLevel = resp.PreviousUserLevel.ToString();

				questionParams.OnProfileChosen = OnProfileChosen;
				Context.WindowManager.OpenWindow("FacebookChooseProfileWindow", questionParams);
			}
			else if(resp.UseKey != null)
			{
				MessageController.MessageParams mParams = new MessageController.MessageParams();
				// The user type new picks the new-user message; any other value picks the
				// old-profile message.
				if(resp.UserType.Equals("new"))
				{
					mParams.Message = Context.TextManager.GetText("STR_FACEBOOK_NEW_USER_CREATED");
				}
				else
				{
					mParams.Message = Context.TextManager.GetText("STR_FACEBOOK_OLD_PROFILE_FOUND");
				}
				mParams.FontType = MessageController.FontType.SMALL;
				mParams.OnConfirmClick = () =>
				{
					// The session switch, data reset and restart happen only when the player
					// confirms the message.
					Root.instance.Session.UserId = resp.UseKey;
					Root.instance.Session.SessionKey = resp.UseSessionKey;
					Root.instance.Session.Queue.UpdateLastResponseId(resp.LastResponseKey);
					Root.instance.UiManager.Tutorial.DeleteSavedTutorial();
					ResetCallback.DeleteSavedData();
					Root.instance.Restart();
				};
				Context.WindowManager.OpenWindow("MessageWindow", mParams);

				// Reported immediately after the message opens, before the player confirms.
				OnResult(FacebookLoginResult.OTHER_ACCOUNT_LOADED);
				
			}
			else
			{
				OnResult(FacebookLoginResult.OK);
			}
		}
		/// <summary>
		/// Maps the choose window's answer: true keeps this device's profile and gives OK, false
		/// gives OTHER_ACCOUNT_LOADED.
		/// </summary>
		private void OnProfileChosen(bool keepCurrent)
		{
			if(keepCurrent)
			{
				OnResult(FacebookLoginResult.OK);
			}
			else
			{
				OnResult(FacebookLoginResult.OTHER_ACCOUNT_LOADED);
			}
		}

		
		public enum FacebookLoginResult { FAILED, OTHER_ACCOUNT_LOADED, OK }
		
	}
}
