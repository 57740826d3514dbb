/*
 * Plays the map animation that moves from the last finished mission to a newly unlocked one, then
 * updates saved and session state. The public Play asks MapUtils whether a mission was unlocked.
 * If one was, it saves the new id and runs the private sequence on Root's coroutine runner.
 * Afterwards it deletes the last-finished key, may report a new episode, selects the new mission
 * and may open the versus window. During the sequence the map is disabled and a loading indicator
 * is shown, and a touch observer can clear OpenVersusFlag so the versus window isn't opened.
 */
using System;
using App.Ui;
using Lib.Ui.Evt;
using System.Collections;
using UnityEngine;

namespace App.Map
{
    public class UnlockNewMission
    {
        Map map;

        public UnlockNewMission(Map map)
        {
            this.map = map;
        }

        public IEnumerator Play(Action<string> onNewEpisodeUnlocked)
        {
            string lastFinishedMissionId = null, newUnlockedMissionId = null;
            if (MapUtils.IsNewMissionUnlocked(out lastFinishedMissionId, out newUnlockedMissionId))
            {
                // When this particular mission was the last one finished, the routine ends with
                // nothing saved or animated.
                if (lastFinishedMissionId == "ep02_main15")
                {
                    yield break;
                }
                Root.Instance.DataSaver.Save("LastPlayedAnimMission", newUnlockedMissionId);
                yield return Root.Instance.StartCoroutine(
                    Play(map.missions[lastFinishedMissionId], map.missions[newUnlockedMissionId]));
                Root.Instance.DataSaver.DeleteKey("LastFinishedMission");
                // The missions are indexed by lastFinishedMissionId directly, so that id must
                // exist in the user's data.
                var lastMission = Root.Instance.Session.User.Data.Missions[lastFinishedMissionId];
                bool isMissionIdInDB = Root.Instance.Session.User.Data.Missions.ContainsKey(newUnlockedMissionId);
                // The callback runs only when the finished mission's episode is complete and the
                // unlocked mission exists in the user data. It receives the unlocked mission's
                // episode id.
                if (onNewEpisodeUnlocked != null && MapUtils.IsEpisodeFinished(lastMission.EpisodeId) && isMissionIdInDB)
                {
                    onNewEpisodeUnlocked(Root.Instance.Session.User.Data.Missions[newUnlockedMissionId].EpisodeId);
                }
                if (isMissionIdInDB)
                {
                    Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.SelectedMission, Root.Instance.Session.User.Data.Missions[newUnlockedMissionId], true);
                }
                if (map.OpenVersusFlag)
                {
                    Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.VersusWindow, null);
                }
                new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.MissionUnlockFinished, string.Empty, null).Send();
            }
        }

        /// <summary>
        /// Runs until stopped. Any touch while it runs clears OpenVersusFlag, so the versus window
        /// is not opened afterwards.
        /// </summary>
        IEnumerator SkipNextDialogObserverCoroutine()
        {
            while (true)
            {
                if (Input.touchCount > 0)
                {
                    map.OpenVersusFlag = false;
                }
                yield return 0;
            }
        }

        /// <summary>
        /// Runs a fixed sequence: show the lock, wait one second, play the unlock animation, wait
        /// half a second, deconstruct the old mission, wait one second, construct the new one, wait
        /// one second. Each sound plays just before its animation.
        /// </summary>
        IEnumerator Play(MissionController fromMission, MissionController toMission)
        {
            Root.Instance.UiManager.ShowNetActionLoading(true);

            map.Enabled = false;

            map.SetMissionSelected(toMission.Id, true, true);

            map.CenterMapToMission(toMission.Id);
            fromMission.SetSelection(true, true, false);
            toMission.SetSelection(false, true, false);
            toMission.view.ShowLock(true);

            float st = Time.time;

            yield return new WaitForSeconds(1f);
            Root.Instance.Sound.PlaySfx("MapUnlock");
            yield return Root.Instance.StartCoroutine(toMission.PlayUnlockAnimCoroutine());
            Coroutine touchCoroutine = Root.Instance.StartCoroutine(SkipNextDialogObserverCoroutine());
            yield return new WaitForSeconds(0.5f);
            Root.Instance.Sound.PlaySfx("MapDeconstruction");
            yield return Root.Instance.StartCoroutine(fromMission.PlayDeconstructAnimCoroutine());
            yield return new WaitForSeconds(1f);
            Root.Instance.Sound.PlaySfx("MapConstruction");
            yield return Root.Instance.StartCoroutine(toMission.PlayConstructAnimCoroutine());
            yield return new WaitForSeconds(1f);

            fromMission.SetSelection(false, true, true);
            toMission.SetSelection(true, true, true);

            map.Enabled = map.MapOriginalEnableState;

            Root.Instance.UiManager.HideNetActionLoading();

            // The observer starts only after the unlock animation, so touches before that don't
            // affect the versus window.
            Root.Instance.StopCoroutine(touchCoroutine);
        }

    }
}
