/*
 * Routes map input into the game flow. A mission click sends a click event and then, when the map
 * is active, no UI is under the pointer and no window is open, runs the map's selection animation
 * before starting the mission. MapPvp missions first fetch a PvP candidate; other missions push
 * the mission into persistent data, and both open the versus window. Swipes toggle missionsEnabled
 * to block clicks and move to the next or previous region. The finish button checks the required
 * arena league, calls FinishMapLeague, then chains the reward window, the league intro and the
 * move to the next region. Map must be assigned before any handler runs.
 */
using System;
using UnityEngine;

namespace Map
{
    public class MapHandler : MonoBehaviour, IMapHandler
    {
        /// <summary>
        /// Invoked after the server answers FinishMapLeague, before the reward window opens.
        /// </summary>
        public Action OnFinishLeagueSucceeded;

        /// <summary>
        /// False from the start of a region swipe until it finishes, so mission and finish clicks
        /// are ignored in between.
        /// </summary>
        private bool missionsEnabled = true;

        public IMap Map { get; set; }

        public bool CanProcessTouchOnTheMap()
        {
            return Map.Active
                && !Lib.Vis.Utils.IsPointerOverUIObject()
                && App.Root.Instance.UiManager.WindowManager.GetActualWindow() == null;
        }

        public void OnMissionClick(string missionId)
        {
            if (!missionsEnabled)
                return;

            // The click event is still sent when the touch check below rejects the click, but not
            // during a swipe.
            new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.Click, missionId, null).Send();

            if (!CanProcessTouchOnTheMap())
                return;

            // StartMission runs as the completion callback of the selection animation.
            StartCoroutine(Map.SelectNewMissionAnim(missionId, () => StartMission(missionId)));
        }

        public void OnMissionUnlockAnimFinished(string missionId)
        {
            // Starts the mission directly, skipping the selection animation and the touch checks.
            StartMission(missionId);
        }

        public void OnRegionSwipedAway(IMapRegionController regionController, int direction)
        {
            // A direction of -1 shows the next region and 1 the previous one; any other value is
            // ignored.
            if (direction == -1)
            {
                Map.ShowNextRegion();
            }
            else if (direction == 1)
            {
                Map.ShowPreviousRegion();
            }
        }

        public void OnRegionSwipeStarted()
        {
            missionsEnabled = false;
        }

        public void OnRegionSwipeFinished()
        {
            missionsEnabled = true;
        }

        public void OnFinishButton()
        {
            App.Usr.User user = App.Root.Instance.Session.User;

            int requiredArenaLeague = 0;
            // requiredArenaLeague stays 0 when MapLeague is at or past the number of MapProgress
            // entries. For example, with MapLeague 2 and a Count of 2 the gate is 0, and the
            // requirement is otherwise read from the first entry of the current league.
            if (user.Progress.MapLeague < user.Data.MapProgress.Count)
            {
                requiredArenaLeague = user.Data.MapProgress[user.Progress.MapLeague][0].UnlockedInLeague;
            }

            if (App.Ui.ArenaUtils.GetLeagueIndex("arena") >= requiredArenaLeague)
            {
                // The swipe check comes after the league gate, so the locked window can still open
                // during a swipe.
                if (!missionsEnabled)
                    return;

                new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.Click, "FinishLeagueButton", null).Send();

                if (!CanProcessTouchOnTheMap())
                    return;

                App.Root.Instance.UiManager.ShowNetActionLoading(false);
                App.Ui.Data.UserSnapshot.Save();

                // The callback order is: the success action, then the response handling that opens
                // the reward window, then hiding the loading overlay.
                user.Actions.FinishMapLeague(resp =>
                {
                    if (OnFinishLeagueSucceeded != null)
                    {
                        OnFinishLeagueSucceeded();
                    }

                    OnFinishLeagueResponse(resp);
                    App.Root.Instance.UiManager.HideNetActionLoading();
                });
            }
            else
            {
                // The required arena league is passed to the locked window as its parameter.
                App.Root.Instance.UiManager.WindowManager.OpenWindow(App.Ui.RCUiConfig.Window.ChapterLockedWindow, requiredArenaLeague, true, false, false);
            }
        }

        public void OnEventReceived(Lib.Ui.Evt.Event evt)
        {
            Lib.Ui.WindowController fullScreenWindow = null;

            // When a window finishes opening, the map is deactivated if any full-screen window
            // exists. When a window closes, the map is reactivated only if none remain, and the
            // out value is not used.
            if (evt.Type == Lib.Ui.Evt.Types.WindowOpenFinished)
            {
                if (App.Root.Instance.UiManager.WindowManager.ExistsFullScreenWindow(out fullScreenWindow))
                {
                    Map.SetMapActive(false);
                }
            }
            else if (evt.Type == Lib.Ui.Evt.Types.WindowClose && !App.Root.Instance.UiManager.WindowManager.ExistsFullScreenWindow(out fullScreenWindow))
            {
                Map.SetMapActive(true);
            }
        }

        private void OpenVersusWindowForPVEMission(string missionId)
        {
            App.Db.Mission mission = App.Root.Instance.Session.Data.Missions[missionId];
            App.Root.Instance.PersistentData.PushData(App.Ui.RCUiConfig.DataKey.SelectedMission, mission, true);
            App.Root.Instance.UiManager.WindowManager.OpenWindow(App.Ui.RCUiConfig.Window.VersusWindow, null, true, false, false);
        }

        private void OpenVersusWindowForPVPMission(string missionId, App.Usr.Data.UserInfo candidate)
        {
            App.Ui.VersusWindowController.Params versusParams = new App.Ui.VersusWindowController.Params
            {
                Opponent = candidate,
                Arena = "Map",
                Map = true,
                MissionId = missionId
            };

            App.Root.Instance.UiManager.WindowManager.OpenWindow(App.Ui.RCUiConfig.Window.VersusWindow, versusParams, true, false, false);
        }

        private void OnFinishLeagueResponse(App.Net.Api.FinishMapLeagueResponse resp)
        {
            // Any units, soft or hard currency count as a reward. The result is passed to the
            // intro window as OpenedFromChest.
            bool hasReward = resp.Reward.Units.Count > 0 || resp.Reward.Soft > 0 || resp.Reward.Hard > 0;

            // The chain runs as follows: closing the reward window opens the league intro, and
            // closing the intro clears the unlock-animation record so the next finish button plays
            // its unlock again. It then selects the last unlocked main mission, cancels pending
            // versuswindow actions and animates to the next region.
            ShowLeagueReward(resp.Reward, resp.ChestType, () =>
            {
                ShowLeagueIntro(() =>
                {
                    WorldMapUtils.ClearPlayedUnlockFinishButtonAnimation();
                    WorldMapUtils.SaveLastSelectedMission(WorldMapUtils.GetLastUnlockedMainPathMissionId());
                    Map.CancelAutomaticActions("versuswindow");
                    Map.AnimateToNextRegion(true);
                }, hasReward);
            });
        }

        private void ShowLeagueReward(App.Db.Reward reward, string chestType, Action onClose)
        {
            App.Ui.FinishLeagueRewController.FinishChapterParams rewardParams = new App.Ui.FinishLeagueRewController.FinishChapterParams
            {
                OnWindowClose = onClose,
                Reward = reward,
                ChestVisual = chestType
            };

            App.Root.Instance.UiManager.WindowManager.OpenWindow(App.Ui.RCUiConfig.Window.FinishLeagueRewardWindow, rewardParams, false, false, false);
        }

        private void ShowLeagueIntro(Action onLeagueIntroFinished, bool openedFromChest)
        {
            int league = App.Root.Instance.Session.User.Progress.MapLeague;

            App.Ui.LeagueIntroWindowController.Param introParams = new App.Ui.LeagueIntroWindowController.Param
            {
                LeagueName = league.ToString(),
                OpenedFromChest = openedFromChest
            };

            Lib.Ui.WindowController window = App.Root.Instance.UiManager.WindowManager.OpenWindow("LeagueIntroWindow", introParams, true, false, false);
            // The callback is attached to CloseStart, so the next step begins as the intro starts
            // closing.
            window.View.CloseStart += win =>
            {
                if (onLeagueIntroFinished != null)
                {
                    onLeagueIntroFinished();
                }
            };
        }

        private void StartMission(string missionId)
        {
            App.Db.MissionTypes missionType = App.Root.Instance.Session.Data.Missions[missionId].MissionType;
            if (missionType == App.Db.MissionTypes.MapPvp)
            {
                StartPvpMission(missionId);
            }
            else
            {
                StartPveMission(missionId);
            }
        }

        private void StartPvpMission(string missionId)
        {
            App.Root.Instance.UiManager.ShowNetActionLoading(false);
            // The PvP path pops the SelectedMission entry that the PvE path pushes.
            App.Root.Instance.PersistentData.PopData(App.Ui.RCUiConfig.DataKey.SelectedMission);

            // "Map" is also the arena name passed in the versus window parameters.
            App.Root.Instance.Session.User.Actions.GetPvpCandidate("Map", false, resp =>
            {
                OpenVersusWindowForPVPMission(missionId, resp.Candidate);
                App.Root.Instance.UiManager.HideNetActionLoading();
            });
        }

        private void StartPveMission(string missionId)
        {
            OpenVersusWindowForPVEMission(missionId);
        }
    }
}
