/*
 * A panel item with two buttons. Find opens FacebookFriendsWindow. Invite is shown only when the
 * app_invites experiment passes; it opens the Facebook app invite dialog and tracks the raw result
 * as a facebook_invite event. Otherwise the invite button is hidden.
 */
using UnityEngine;
using Lib.Ui;
using App.Net.Api;
using System.Collections.Generic;
using Lib.Anal;
using Facebook.Unity;
using System;

namespace App.Ui
{
	public class FriendInviteFindItemController : PanelItem
	{
		public FriendInviteFindItemView View { get; private set; }
		
		protected override void Awake()
		{
			// The view is read from the same GameObject in Awake so that Init can wire its
			// buttons.
			View = GetComponent<FriendInviteFindItemView>();
		}

		public override void Init()
		{

			View.BtnFind.onClick.AddListener(() => {
				Context.WindowManager.OpenWindow("FacebookFriendsWindow");
			});
			if (Root.Instance.Experimentation.Passes("app_invites")) {
				View.BtnInvite.onClick.AddListener(() => {
						
						FB.Mobile.AppInvite(new Uri("https://fb.me/APP_INVITE_LINK_ID"), null, (result) =>
					                    {
												Lib.Anal.AnalyticsManager.Instance.Track("facebook_invite", new Dictionary<string, object> { {"result", result.RawResult} });
											});
					});
				
			} else {
				View.BtnInvite.gameObject.SetActive(false);
			}
		}
	}
}
