/*
 * Lists the player's Facebook friends. Init wires the back and OK buttons to close the window,
 * hides the invite button and the no-friends label, and requests the friend list behind a loading
 * overlay. A response code of 0 fills the scroll view with one card per friend. Code 2 runs a
 * FacebookLoginFlow directly and code 1 opens FacebookLoginWindow. Both routes report to
 * OnFacebookLoginResult, which on OK requests the list again.
 */
using System;
using UnityEngine;
using Lib.Ui;
using App.Net.Api;
using Facebook.Unity;
using System.Collections.Generic;

namespace App.Ui
{
	public class FacebookFriendsController : WindowController 
	{		
		[SerializeField]
		private GameObject friendCardParrentRes;
		
		private FacebookFriendsView ffView;
		private List<FriendCardParrentController> friendsCntrs;
		
		protected override void Awake()
		{
			base.Awake();
			
			this.ffView = View as FacebookFriendsView;
			// Created in Awake so the view and list exist before Init runs.
			this.friendsCntrs = new List<FriendCardParrentController>();
		}

		public override void Init (System.Object param)
		{
			this.ffView.Init();

						ffView.BtnBack.BackKeyClick = true;
						this.ffView.BtnBack.InjectUiContext(Context);
						this.ffView.BtnBack.onClick.AddListener(() =>
															   {
				Context.WindowManager.CloseWindow(this.Name, false);
			});
			this.ffView.BtnOk.onClick.AddListener(() =>
															   {
				Context.WindowManager.CloseWindow(this.Name, false);
			});

			this.ffView.BtnInvite.gameObject.SetActive(false);
			this.ffView.LblNoFriends.gameObject.SetActive(false);

			this.LoadFriends();
		}
		
		private void LoadFriends()
		{
			Context.User.Actions.FindFacebookFriends(OnFacebookFriendsFound);
			Root.Instance.UiManager.ShowNetActionLoading();
		}
		
		private void OnFacebookFriendsFound(FindFacebookFriendsResponse resp)
		{
			Root.Instance.UiManager.HideNetActionLoading();
			if(resp.ResponseCode != 0)
			{
				if(resp.ResponseCode == 2)
				{
					FacebookLoginFlow loginFlow = new FacebookLoginFlow(Context);
					loginFlow.OnResult += OnFacebookLoginResult;
					loginFlow.Start();
				}
				else if(resp.ResponseCode == 1)
				{
					FacebookLoginController.FacebookLoginParams facebookLoginParams = new FacebookLoginController.FacebookLoginParams();
					facebookLoginParams.AutoFindFriend = false;
					facebookLoginParams.OnLoginComplete = OnFacebookLoginResult;

					Context.WindowManager.OpenWindow("FacebookLoginWindow", facebookLoginParams);
				}
				// Non-zero codes other than 1 and 2 return here, leaving the list unfilled.
				return;
			}
			if(resp.Friends.Count == 0)
			{
				this.ffView.LblNoFriends.gameObject.SetActive(true);

				// The invite button appears only when the app_invites experiment passes. It opens
				// the Facebook app invite dialog and tracks the raw result as a facebook_invite
				// event.
				if (Root.Instance.Experimentation.Passes("app_invites")) {
					ffView.BtnInvite.gameObject.SetActive(true);
					ffView.BtnInvite.onClick.AddListener(() => {
						FB.Mobile.AppInvite(new Uri("https://fb.me/APP_INVITE_LINK_ID"), null, (result) =>
						                    {
 							Lib.Anal.AnalyticsManager.Instance.Track("facebook_invite", new Dictionary<string, object> { {"result", result.RawResult} });
						});
					});
				
				}
			}
			// Each card's GameObject is named after the friend's id. With no friends the loop is
			// skipped, but the scroll view is still initialised.
			for(int i = 0; i < resp.Friends.Count; ++i)
			{
				var item = Instantiate(this.friendCardParrentRes);
				item.name = resp.Friends[i].Id;
				FriendCardParrentController friendCntr = item.GetComponent<FriendCardParrentController>();
				friendCntr.InjectUiContext(Context);
				friendCntr.Init(FriendCardParrentController.CardType.SOCIAL, resp.Friends[i]);
				this.ffView.FriendsScrollView.AddItem(item);
				this.friendsCntrs.Add(friendCntr);
			}
			// Called after all AddItem calls, so the scroll view starts with every card already
			// added.
			this.ffView.FriendsScrollView.Init();
		}

		private void OnFacebookLoginResult(FacebookLoginFlow.FacebookLoginResult result)
		{
			switch(result)
			{
			// A failed login shows a message whose confirm button closes this window.
			case FacebookLoginFlow.FacebookLoginResult.FAILED:
				MessageController.MessageParams mParams = new MessageController.MessageParams();
				mParams.Message = Context.TextManager.GetText("STR_FACEBOOK_LOGIN_REQUIRED");
				mParams.FontType = MessageController.FontType.SMALL;
				mParams.OnConfirmClick = () =>
				{
					Context.WindowManager.CloseWindow(this.name, false);
				};
				Context.WindowManager.OpenWindow("MessageWindow", mParams);
				break;
			case FacebookLoginFlow.FacebookLoginResult.OTHER_ACCOUNT_LOADED:
				Context.WindowManager.CloseWindow(this.name, true);
				break;
			case FacebookLoginFlow.FacebookLoginResult.OK:
				// After a successful login, the friend list is requested again and follows the
				// same path as the first request.
				Context.User.Actions.FindFacebookFriends(OnFacebookFriendsFound);
				Root.Instance.UiManager.ShowNetActionLoading();
				break;
			}
		}
	}
}
