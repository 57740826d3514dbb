/*
 * Shows the Facebook invite window in one of two modes chosen by Param.Reward: an invite mode that
 * starts a Facebook app invite, and a reward mode that shows an inviter's progress and claims the
 * current reward. Init builds one FacebookInviteRewardView per container from the user's invite
 * tasks, then fills labels, claimed marks and the highlighted slot from the inbox message. Slot i
 * is tied to REWARD_MAPPING[i] in both InitRewards and Init, so the container list, RewardViews
 * and REWARD_MAPPING must stay in the same order. Claiming deletes the inbox message on the server
 * and opens a chest window from the response when the task has a chest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lib.Ui.Comp;
using Lib.Ui;
using Lib.Res;
using TMPro;
using UnityEngine.UI;
using App.Db;
using App.Usr.Data;
using App.Usr.Data.Inbox;
using App.Ui.Data;
using Facebook.Unity;
using Lib.Anal;
using App.Res.Ab;
using App.Net.Api;
using TMPro;

namespace App.Ui {
	public class FacebookInviteController : WindowController
	{
		FacebookInviteView view = null;
		Param param = null;
		/// <summary>
		/// Scene slots, one per reward tier; a slot's position in this list is its index into
		/// REWARD_MAPPING.
		/// </summary>
		public List<GameObject> RewardViewContainers = null;
		public GameObject RewardViewPrefab = null;

		public class Param
        {
			public Boolean Reward;
			public InviteRewardMessage Message;
			public Action OnAction;
		}

		/// <summary>
		/// Invite task keys in tier order; a key's index picks both the container and the entry in
		/// RewardViews.
		/// </summary>
		static readonly List<string> REWARD_MAPPING = new List<string> {
			"inviter_reward_1",
			"inviter_reward_2",
			"inviter_reward_3",
			"inviter_reward_4"
		};

		/// <summary>
		/// Filled by InitRewards, which Init calls before touching it, so Init's index lookups rely
		/// on that order.
		/// </summary>
		private List<FacebookInviteRewardView> RewardViews { get; set; }

		public override void Init(object parameters) {
			view = View as FacebookInviteView;
			param = parameters as Param;

			view.BtnBack.BackKeyClick = true;
			view.BtnBack.InjectUiContext(Context);
			// In reward mode, leaving by the back button or the back key still claims the reward
			// before closing.
			view.BtnBack.onClick.AddListener(() => {
				if (param.Reward)
				{
					ClaimReward();
				}
				Close();
			});

			InitRewards();

			view.BtnAction.onClick.AddListener(() => {
				if (!param.Reward)
				{
					// The current session's user id is appended as the inviter query value, so the
					// link carries who sent the invite.
					Uri invitedByURL = new Uri("https://fb.me/APP_LINK_ID?inviter=" + Root.Instance.Session.UserId);

					// The experiment result picks which configured invite image goes with the
					// invite; an empty setting sends a null content URI instead of failing in the
					// Uri constructor.
					String contentURLString = Root.Instance.Experimentation.Passes("invite_image_ab") ? Context.User.Data.Globals.InviteImageB : Context.User.Data.Globals.InviteImageA;
					Uri contentURL = !string.IsNullOrEmpty(contentURLString) ? new Uri(contentURLString) : null;

					FB.Mobile.AppInvite(
						invitedByURL,
						contentURL,
						result =>
						{
							// Only the raw result string is tracked; the window does not wait for
							// this callback.
							AnalyticsManager.Instance.Track("facebook_invite", new Dictionary<string, object> { { "result", result.RawResult } });
						}
					);
				}
				else
                {
					ClaimReward();
				}
				// Runs right after the invite or claim starts, so the window closes before any
				// asynchronous result comes back.
				Close();
			});

			view.LblTitle.text = Root.instance.Text.GetText("STR_INVITE_WINDOW_TITLE");

			if (param.Reward)
            {
				// Falls back to the in-game invitee name when the message has no Facebook name.
				String name = String.IsNullOrEmpty(param.Message.InviteeFbName) ? param.Message.Invitee.Name : param.Message.InviteeFbName;
				view.LblSubtitle.text = Root.instance.Text.GetText("STR_INVITE_WINDOW_REWARD_SUBTITLE", "name", name);
				view.LblAction.text = Root.instance.Text.GetText("STR_CLAIM");

				// Each claimed id found in REWARD_MAPPING marks its slot; for example
				// "inviter_reward_2" has index 1 and marks RewardViews[1]. Ids not in the mapping
				// are ignored.
				foreach (string rewardId in param.Message.ClaimedRewardIds)
				{
					if (REWARD_MAPPING.Contains(rewardId))
                    {
						RewardViews[REWARD_MAPPING.IndexOf(rewardId)].SetClaimed(true);
					}
				}
				// The reward being claimed now gets its glow; other slots keep the glow off that
				// their Init set.
				if (REWARD_MAPPING.Contains(param.Message.CurrectRewardId))
                {
					RewardViews[REWARD_MAPPING.IndexOf(param.Message.CurrectRewardId)].SetActive(true);
				}

				view.ProfileImagePanel.SetActive(true);
				// The default sprite stays in place if no photo comes back.
				StartCoroutine(UiHelper.GetProfilePhoto((sprite) => {
					if (sprite != null)
						view.ProfileImage.sprite = sprite;
				}, param.Message.Invitee.Customization));
			}
			else
            {
				view.ProfileImagePanel.SetActive(false);
				view.LblSubtitle.text = Root.instance.Text.GetText("STR_INVITE_WINDOW_SUBTITLE");
				view.LblAction.text = Root.instance.Text.GetText("STR_INVITE_WINDOW_BUTTON");
			}
		}

		void ClaimReward()
		{
			// The user state is captured before the server call, and that snapshot is later handed
			// to the chest window as UserStatusData.
			UserSnapshot.Save();

			Root.Instance.Session.User.Actions.DeleteInboxMessages(new List<int> { param.Message.Id }, (resp) =>
			{
				// Empty when the current reward id has no invite task, and then no chest window
				// opens.
				string chestId = string.Empty;
				if (Context.User.Data.InviteTasks.ContainsKey(param.Message.CurrectRewardId))
				{
					chestId = Context.User.Data.InviteTasks[param.Message.CurrectRewardId].RewardChest;
				}
				if (!string.IsNullOrEmpty(chestId))
				{
					ChestRewardController.ChestParams chestParams = new ChestRewardController.ChestParams() { UserStatusData = UserSnapshot.GetUserData() };
					// The chest type comes from the SlotChests entry for the task's chest id, so
					// the id must exist there.
					UiMessageBox.OpenNewChestWindow(resp.Reward, Root.Instance.Session.User.Data.SlotChests[chestId].ChestType, chestParams);
				}
			});
		}

		void InitRewards()
        {
			RewardViews = new List<FacebookInviteRewardView>();

			// The view is added before the task check, so list indexes keep matching
			// REWARD_MAPPING even for slots that are hidden.
			for (int i = 0; i < RewardViewContainers.Count; i++)
			{
				GameObject goView = Instantiate(RewardViewPrefab, RewardViewContainers[i].transform);
				// Puts the new view at the container's world position rather than keeping the
				// prefab's offset.
				goView.transform.position = RewardViewContainers[i].transform.position;

				RewardViews.Add(goView.GetComponent<FacebookInviteRewardView>());

				if (Context.User.Data.InviteTasks.ContainsKey(REWARD_MAPPING[i]))
				{
					InviteTaskDefinition rewardTask = Context.User.Data.InviteTasks[REWARD_MAPPING[i]];

					// Units holds one entry only when the task names a card;
					// FacebookInviteRewardView.Init shows a card only for exactly one entry.
					RewardViews[i].Init(
						Root.instance.Text.GetText(rewardTask.description.Trim()),
						new Reward
						{
							Soft = rewardTask.RewardSC,
							Hard = rewardTask.RewardHC,
							Units = string.IsNullOrEmpty(rewardTask.RewardCard) ? new Dictionary<string, int>() : new Dictionary<string, int> { { rewardTask.RewardCard, rewardTask.RewardAmount } }
						},
						rewardTask.RewardChest,
						i,
						Context
					);
				}
				else
				{
					// Tiers with no task are hidden, but their view stays in RewardViews.
					RewardViewContainers[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Closes by this object's name.
		/// </summary>
		void Close() {
			Context.WindowManager.CloseWindow(name);
		}
	}
}
