/*
 * Plays a portal transition after a league ends and then either shows a chest reward or closes.
 * Init creates the portal object and hooks its animation events; event 0 decides the next step
 * from whether the reward has soft, hard or unit content. With a reward, the chest window opens
 * and the white-out plays, and its animation end closes this window. Without one, OnWindowClose
 * runs and the window closes at once.
 */
using System;
using UnityEngine;
using Lib.Ui;
using App.Usr.Data;
using App.Ui.Data;
using App.Db;

namespace App.Ui {
	
	public class FinishLeagueRewController : WindowController {

		[SerializeField] private GameObject portalTransitionRes;

		public FinishLeagueRewView FinishLeagueView { get; private set; }

		private Animator portalAnimator;
		private AnimationHelpController portalAnimHelpCntr;
		private AnimationHelpController whiteOutAnimHelpCntr;
		private GameObject portalTransitionGO;

		private FinishChapterParams chapterParams;
		private bool hasReward;

		public class FinishChapterParams {
			public Reward Reward;
			public string ChestVisual;
			public Action OnWindowClose;
		}

		public override void Init(object param) {
			// Set so the window stays open across scene loads while the transition plays.
			DestroyOnSceneLoad = false;
			FinishLeagueView = View as FinishLeagueRewView;
			chapterParams = param as FinishChapterParams;
			hasReward = HasReward();

			whiteOutAnimHelpCntr = FinishLeagueView.WhiteOut.GetComponent <AnimationHelpController>();
			// Closing is triggered by the white-out animation's end, which only plays on the
			// reward path.
			whiteOutAnimHelpCntr.OnAnimEnd = Close;

			CreatePortal();
		}

		private void OnPortalTransitionEvent(int index) {
			// Only event index 0 acts; other indexes are ignored.
			if(index == 0) {
				if(hasReward) {
					// call chest reward window
					UiMessageBox.OpenNewChestWindow(chapterParams.Reward, chapterParams.ChestVisual, new ChestRewardController.ChestParams {
						UserStatusData = UserSnapshot.GetUserData(),
						OnWindowClose = chapterParams.OnWindowClose
					});

					FinishLeagueView.WhiteOut.SetActive(true);
				} else {
					if(chapterParams.OnWindowClose != null)
						chapterParams.OnWindowClose.Invoke();
					Close();
				}
			}
		}

		private void CreatePortal() {
			portalTransitionGO = Instantiate(portalTransitionRes);

			// Sorting order 1000 on the UI layer draws the portal above UI with lower orders.
			Layers.SetLayer(portalTransitionGO, LayerMask.NameToLayer("UI"));
			Layers.SetSortingLayer(portalTransitionGO, "UI", 1000);

			portalAnimator = portalTransitionGO.GetComponentInChildren<Animator>();
			portalAnimHelpCntr = portalTransitionGO.GetComponentInChildren<AnimationHelpController>();
			portalAnimHelpCntr.OnEventWithIndex = OnPortalTransitionEvent;
		}

		private void Close() {
			// The portal was created outside the window, so it is destroyed here before the window
			// closes.
			Destroy(portalTransitionGO);
			Context.WindowManager.CloseWindow(Name);
		}

		private Boolean HasReward() {
			// True if any currency amount is above zero or any unit is present.
			return (chapterParams.Reward.Soft > 0 || chapterParams.Reward.Hard > 0 || chapterParams.Reward.Units.Count > 0);
		}
	}
}
