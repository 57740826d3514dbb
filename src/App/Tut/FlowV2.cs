/*
 * Drives the tutorial mission sequence. The constructor collects the Tutorial-episode mission ids
 * in sorted order. SetMissionIndex counts how many of them the user has completed, and that count
 * picks the next mission. StartFlow pushes battle parameters and the chosen mission into
 * persistent data, then calls User.Actions.StartMission. On a first load it loads the game scene
 * inside that call's callback; on a reload it fades out and lets LoadTutorialLevel load the scene.
 * LoadTutorialLevel and OnUiEvent are one-shot handlers that StartFlow subscribes and that
 * unsubscribe themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Ui;
using Lib.Ui.Evt;
using App.Vis;
using App.Battle;
using App.Db;
using Lib.Ui;

namespace App.Tut {

	public class FlowV2 {

		/// <summary>
		/// A count, not a search. With FlowMissions [a, b, c] and only c completed it is 1 and
		/// selects b. When every flow mission is completed it equals FlowMissions.Count.
		/// </summary>
		private int missionIndex;
		public List<string> FlowMissions { get; protected set; }

		public FlowV2() {
			// Keeps only missions whose EpisodeId is "Tutorial". It then drops ep00_main00 and
			// sorts the remaining keys, so the order SetMissionIndex counts against is stable.
			Dictionary<string, Mission> missions = Root.Instance.Session.Data.Missions.Where(x => x.Value.EpisodeId.Equals("Tutorial")).ToDictionary(x => x.Key, x => x.Value);
			missions.Remove ("ep00_main00");
			FlowMissions = missions.Keys.OrderBy(x => x).ToList();

			SetMissionIndex ();
		}

		public void StartFlow(bool firstLoad = true) {
			Root.Instance.UiManager.Tutorial.ResetCurrentStep ();
			SetMissionIndex ();

			// Requires at least one flow mission not yet completed; otherwise missionIndex equals
			// Count and the indexer throws ArgumentOutOfRangeException.
			string missionId = FlowMissions[missionIndex];
			// The id list came from Session.Data, but the Mission object pushed below is looked up
			// in the user's own mission data.
			Mission mission = Root.Instance.Session.User.Data.Missions[missionId];

			// Seed is Random.value (0 to 1 inclusive) times 1,000,000, truncated to an int, so it
			// falls in 0..1000000.
			SelectedBattleParams battleParams = new SelectedBattleParams {
				FriendId = string.Empty,
				Mode = BattleModes.Pve,
				Pvp = null,
				Seed = (int)(UnityEngine.Random.value * 1000000)
			};

			Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.SelectedBattleParams, battleParams);
			Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.SelectedMission, mission, true);

			if (!firstLoad) {
				Root.Instance.PersistentData.PushData (RCUiConfig.DataKey.ReinitBattle, new UnityEngine.Object ());
				// On the reload path a BattleEnv must already exist. It is kept alive across the
				// coming scene load, and FindObjectOfType returning null would throw here.
				UnityEngine.Object.DontDestroyOnLoad (UnityEngine.Object.FindObjectOfType<BattleEnv> ().gameObject);
				// Both handlers are attached before the transition coroutine starts, so neither
				// the transition-in event nor BattleLoaded can be missed.
				Root.Instance.UiManager.OnTransitionInFinished += LoadTutorialLevel;
		
				Root.Instance.UiManager.EventDispatcher.Register (OnUiEvent);

				Root.Instance.StartCoroutine(Root.Instance.UiManager.ShowTransition(RCUiConfig.Transition.FadeInFadeOut));
			}

			Root.Instance.Session.User.Actions.StartMission(missionId, (resp) => {
				if (firstLoad) {
					LevelLoadingVisual.Show(true, false, true, true);
					LoadSceneParam param = new LoadSceneParam ();
					param.OnFinished = delegate() {
						Root.Instance.NotificationManager.PerformNotificationDeeplink ();

						BattleSession session = UnityEngine.Object.FindObjectOfType<BattleSession> ();
						session.LoadStepAction += delegate(int v) {
							// Maps a load step to the second half of the bar, e.g. v = 40 gives 40
							// / 2 + 50 = 70.
							float progress = v / 2f + 50f;
							LevelLoadingVisual.SetProgress(progress, progress);
						};
					};
					Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Game, param);
				}
			});
		}

		public bool CanStartNextTutMission() {
			// CanStartNextTutMission and IsTutV2Finished always return opposite values for the
			// same user state.
			if (Root.Instance.Session.User.IsMissionFinished ("ep01_main01")) {
				return false;
			} else {
				SetMissionIndex ();

				return missionIndex < FlowMissions.Count;
			}
		}

		public bool IsTutV2Finished() {
			if (Root.Instance.Session.User.IsMissionFinished ("ep01_main01")) {
				return true;
			} else {
				SetMissionIndex ();

				return missionIndex >= FlowMissions.Count;
			}
		}

		protected void SetMissionIndex() {
			// Recomputed from scratch on every call, so it follows the user's current
			// completed-mission list.
			missionIndex = 0;

			for (int i = 0; i < FlowMissions.Count; i++) {
				if (Root.Instance.Session.User.Progress.CompletedMissions.ContainsKey (FlowMissions[i])) {
					missionIndex++;
				}
			}
		}

		private void LoadTutorialLevel() {
			Root.Instance.UiManager.WindowManager.CloseWindow (RCUiConfig.Window.WinChestWindow, true);
			// Unsubscribes itself so later transitions do not reload the game scene again.
			Root.Instance.UiManager.OnTransitionInFinished -= LoadTutorialLevel;

			LoadSceneParam param = new LoadSceneParam ();
			param.OnFinished = Root.Instance.NotificationManager.PerformNotificationDeeplink;
			Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Game, param);
		}

		private void OnUiEvent(Lib.Ui.Evt.Event evt) {
			if (evt.Type == Lib.Ui.Evt.Types.BattleLoaded) {
				// Runs once per reload: after the battle reports it has loaded, the handler
				// detaches and fades the transition back out.
				Root.Instance.UiManager.EventDispatcher.Unregister(OnUiEvent);
				Root.Instance.StartCoroutine(Root.Instance.UiManager.HideTransition());
			}
		}
	}
}
