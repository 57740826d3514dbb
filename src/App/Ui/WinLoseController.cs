/*
 * Runs the victory or defeat window after a battle and decides which window opens next. Init reads
 * the battle result and the mission record, shows the win or lose art, and sends the PvE or PvP
 * finish request. The matching response handler stores a ChestData under the chest-data key and
 * sets netResp. The end of the win or lose animation sets animEnd, and Update closes the window
 * once both flags are set, then opens the onboarding-reward, chest or lose window. The first key
 * press speeds up the outro animation.
 */
namespace App.Ui
{
    using Lib.Ui;
    using Net.Api;
    using Usr.Data;
    using Data;
    using System.Linq;
    using UnityEngine;
    using static App.Vis.BattleVisual;
    using Battle;
    using System.Collections.Generic;

    public class WinLoseController : WindowController
    {
        [SerializeField] AnimationHelpController winCntr;
        [SerializeField] AnimationHelpController loseCntr;

        WinLoseView winLoseView;
        bool netResp;
        bool animEnd;
        float closeTimer;
        BattleResult battleResult;
        /// <summary>
        /// Copy of the user's card keys taken in Init, before any finish response arrives; it is
        /// passed on to the chest window and extended with PvP rewards.
        /// </summary>
        List<string> ownedUnits;

        bool skippingAnim;
        protected override void Awake()
        {
            base.Awake();
            winLoseView = View as WinLoseView;
        }

        public override void Init(object param)
        {
            battleResult = param as BattleResult;
            // A new list is built, so later changes to the user's card dictionary do not alter
            // this snapshot.
            ownedUnits = new List<string>(Context.User.Cards.Keys);

            // Record from this mission record is sent with either finish request.
            MissionRecord missionRecord = Root.instance.PersistentData.PopData(RCUiConfig.DataKey.MissionRecord) as MissionRecord;

            if (battleResult != null)
            {
                // Both animation controllers report to OnAnimationEnd, so whichever one plays sets
                // animEnd.
                winCntr.OnAnimEnd += this.OnAnimationEnd;
                loseCntr.OnAnimEnd += this.OnAnimationEnd;
                winLoseView.Initialize(battleResult.Won);


                if (battleResult.Mode == BattleModes.Pve)
                {
                    Context.User.Actions.FinishMission(battleResult.BattleId, missionRecord.Record, OnFinishMissionResponse);
                }
                else if (battleResult.Mode == BattleModes.Pvp)
                {
                    // missionId stays 0 when the stored PvP mission id is missing or not a number,
                    // because TryParse writes 0 on failure.
                    long missionId = 0;
                    long.TryParse(Root.Instance.PersistentData.GetData(RCUiConfig.DataKey.PvpMissionId) as string, out missionId);
                    Context.User.Actions.FinishPvpMission(battleResult.ArenaId, battleResult.BattleId, missionId, battleResult.Won, missionRecord.Record, OnFinishPvpMissionResponse);
                }
            }
        }

        void CloseWindow()
        {
            GoToVictoryScene();
            // Clearing both flags keeps Update from calling CloseWindow again on the next frame.
            netResp = false;
            animEnd = false;
        }

        void GoToVictoryScene()
        {
            var windowManager = Root.Instance.UiManager.WindowManager;
            windowManager.CloseWindow(Name);

            if (battleResult.Won)
            {
                // Onboarding - go to Reward Window if last Tutorial mission
                var tfv2 = Root.Instance.UiManager.Tutorial.FlowV2;
                // Winning the last mission of the tutorial flow opens the onboarding reward window
                // instead of the chest, unless the FlowV3 experiment passes. FlowMissions must
                // hold at least one entry.
                if (battleResult.BattleId.Equals(tfv2.FlowMissions[tfv2.FlowMissions.Count - 1]) && !Root.Instance.Experimentation.Passes("FlowV3"))
                {
                    Context.WindowManager.OpenWindow(RCUiConfig.Window.OnboardingRewardWindow);
                    return;
                }

                var data = new WinChestController.ChestParams
                {
                    BattleResult = battleResult,
                    OwnedUnits = ownedUnits,
                };
                Context.WindowManager.OpenWindow(RCUiConfig.Window.WinChestWindow, data);
            }
            else
            {
                Context.WindowManager.OpenWindow(RCUiConfig.Window.LoseWindow, battleResult, true);
            }
        }

        /// <summary>
        /// PvE path: only a win publishes MissionWon and stores chest data; a loss stores nothing
        /// but still marks the response as received.
        /// </summary>
        void OnFinishMissionResponse(FinishMissionResponse resp)
        {
            if (battleResult.Won)
            {
                new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.MissionWon, string.Empty).Send();
                ChestData data = new ChestData();
                data.SC = resp.Reward.Soft;
                data.HC = resp.Reward.Hard;
                data.Drops = resp.Reward.Units;
                data.UserXp = resp.Reward.Experience;
                data.ChestId = resp.ChestType;
                Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ChestData, data, true);
            }

            Lib.Anal.AnalyticsManager.Instance.TrackLevelEnd(resp);
            netResp = true;
        }

        void OnFinishPvpMissionResponse(FinishPvpMissionResponse resp)
        {
            // Trophies are recorded for both wins and losses; rewards and chest type only on a
            // win.
            ChestData data = new ChestData();
            data.Trophies = resp.Trophies;
            if (battleResult.Won)
            {
                data.SC = resp.Reward.Soft;
                data.HC = resp.Reward.Hard;
                data.UserXp = resp.Reward.Experience;
                data.Drops = resp.Reward.Units;

                // Reaching a new league saves the league reward and stores the owned units plus
                // the units just won under the arena key. Concat keeps duplicates, so a unit
                // already owned and won again appears twice.
                if (resp.NewLeagueReached)
                {
                    data.ChestId = resp.ChestType;
                    Root.Instance.DataSaver.Save(RCUiConfig.DataKey.LeagueReward, new LeagueReward(resp.LeagueReward));
                    List<string> ownedUnitsPlusPvpRewards = new List<string>(ownedUnits);
                    ownedUnitsPlusPvpRewards = ownedUnitsPlusPvpRewards.Concat(resp.Reward.Units.Keys).ToList();
                    Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ArenaOwnedUnits, ownedUnitsPlusPvpRewards, false);
                }
                else
                {
                    data.ChestId = resp.ChestType;
                }
            }
            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ChestData, data, true);
            Lib.Anal.AnalyticsManager.Instance.TrackLevelEnd(resp);
            netResp = true;
        }

        /// <summary>
        /// Stores the end time; Update's strict closeTimer &lt; Time.time check then waits until a
        /// later frame before closing.
        /// </summary>
        public void OnAnimationEnd()
        {
            animEnd = true;
            closeTimer = Time.time;
        }

        void Update()
        {
            // Only the first key press is handled, because skippingAnim blocks repeats; it finds
            // the battle session to play the skip sound, then speeds up the animation.
            if (!skippingAnim && Input.anyKeyDown) {
                var battleSession = GameObject.FindObjectOfType<App.Vis.BattleSession>(); // noobish
                battleSession.BattleVisual.SoundHandler.OnWinLooseOutroSkip();
                skippingAnim = true;
                winLoseView.SkipAnim();
            }
            // Closing needs both the server response and the animation end, and they may arrive in
            // either order.
            if (netResp && animEnd && closeTimer < Time.time)
            {
                CloseWindow();
            }
        }
    }
}
