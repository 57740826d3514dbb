/*
 * Runs one live battle. On the Game scene-loaded event it loads sound, battle parameters, mission,
 * config, pool, visual and logic in a fixed order, reporting progress percentages through
 * LoadStepAction, and then marks itself ready. From then on, Update advances logic, visual and
 * scheduler each frame with a scaled millisecond step that is zero while paused, and it enforces a
 * wall-clock limit on PvP battles. Speed comes from the mission's slowdown coefficient, and
 * SetBattleSpeed overrides it until the next Resume. On destroy it releases pooled and cached
 * resources unless a battle reinit is pending or the application is quitting, then invokes
 * QuitAction.
 */
using System;
using System.Collections;
using System.Linq;
using App.Battle;
using App.Battle.AISM;
using App.Battle.Components;
using App.Db;
using App.Ui;
using App.Usr;
using App.Vis.Eff;
using Lib;
using Lib.Anal;
using Lib.Res;
using Lib.Ui;
using Lib.Ui.Evt;
using UnityEngine;
using Event = Lib.Ui.Evt.Event;
using Types = Lib.Ui.Evt.Types;

namespace App.Vis
{
    public class BattleSession : MonoBehaviour, IBattleSession
    {
        private BattleLogic battleLogic;
        private AIStateMachine enemyAi;
        /// <summary>
        /// OnApplicationQuit sets this so that OnDestroy skips Release and the second unregister.
        /// </summary>
        private bool released;
        private bool paused;
        private bool init;
        private BattleModes battleMode;
        private string arenaId;
        /// <summary>
        /// Unix time at which loading finished; the PvP duration limit counts from here.
        /// </summary>
        private long battleStartTime;
        /// <summary>
        /// Keeps the PvP timeout handling to a single run per battle.
        /// </summary>
        private bool pvpBattleTimeElapsed;
        private BattleVisual battleVisual;

        public System.Action LoadFinishAction { get; set; }
        public System.Action<int> LoadStepAction { get; set; }
        public Mission CurrentMission { get; set; }

        public IBattlePool BattleCache { get; set; }
        public BattleConfig BattleConfig { get; set; }
        public System.Action QuitAction { get; set; }
        public BattleSessionScheduler BattleScheduler { get; private set; }

        public BattleLogic BattleLogic
        {
            get { return battleLogic; }
        }

        public BattleModes BattleMode
        {
            get { return battleMode; }
        }

        public BattleVisual BattleVisual
        {
            get { return battleVisual; }
        }

        public string ArenaId
        {
            get { return arenaId; }
        }

        public SelectedBattleParams BattleParams { get; set; }
        public float BattleSpeedCoef { get; private set; }

        public void SetBattleSpeed(float speed)
        {
            BattleSpeedCoef = speed;
            BattleVisual.SetBattleSpeed(speed);
        }

        public void Pause(bool logicOnly)
        {
            paused = true;
            // With logicOnly, Update feeds zero time to logic and scheduler, but the visual keeps
            // playing.
            if (!logicOnly)
            {
                BattleVisual.Pause();
            }
        }

        public void Quit()
        {
            BattleLogic.Events.RaiseOnQuit();
        }

        public void Resume()
        {
            // Resume restores the mission's slowdown coefficient, or 1 when the mission has no
            // entry, so any speed set through SetBattleSpeed is replaced here.
            MissionEnvParam.Param missionRec = battleVisual.Context.BattleEnv.MissionUnityParams.Params.Find(x => x.Mission == CurrentMission.Id);
            BattleSpeedCoef = missionRec == null ? 1 : missionRec.SlowdownCoef;
            paused = false;
            BattleVisual.Resume();
        }

        public bool IsPaused()
        {
            return paused;
        }

        private void Awake()
        {
            // Init waits for the Game scene-loaded event; the scheduler is created here so it
            // exists before any Update call.
            Root.Instance.UiManager.EventDispatcher.Register(OnEvent);
            BattleScheduler = new BattleSessionScheduler();
        }

        private void OnEvent(Event evt)
        {
            if (evt.Type == Types.SceneLoaded && evt.Param == "Game")
            {
                Init();
            }
        }

        public void SetAutoplay(bool enable)
        {
            BattleLogic.SetAutoplay(enable);
        }

        public void Init()
        {
            // Adding an empty handler makes the delegate non-null, so the coroutine can call
            // LoadStepAction without checks even when nobody subscribed.
            LoadStepAction += s => {}; //to assure always non-null
            StartCoroutine(InitInternalCoroutine());
        }

        private IEnumerator InitInternalCoroutine()
        {
            bool sfxFadeFinished = false;
            // The callback flips the flag when the music fade ends; the loop below yields one
            // frame at a time until then.
            Root.Instance.Sound.StopMusic(true, () => sfxFadeFinished = true);
            User user = Root.Instance.Session.User;

            while (!sfxFadeFinished)
            {
                yield return 0;//wait for current song fade out
            }

            LoadStepAction(2);
            RCMenuCache.ClearMostlyUsedWindows();
            RCMenuCache.GetCache(RCMenuCache.Section.Map).Clear(); // without this, windows aren't released. map is the only section during battle
            // A ReinitBattle entry keeps the loaded asset bundles; without it, every bundle is
            // unloaded before loading starts. Release checks the same key to decide what to keep.
            bool reinitBattle = Root.Instance.PersistentData.PopData(RCUiConfig.DataKey.ReinitBattle) != null;
            if (!reinitBattle)
            {
                Root.Instance.Res.ABundles.UnloadAllBundles(); //free all memory.
            }
            //preload audio
            yield return StartCoroutine(Root.Instance.Sound.LoadSoundDef());

            LoadStepAction(10);

            // Missing or differently typed parameters fall back to a default SelectedBattleParams.
            BattleParams = Root.Instance.PersistentData.PopData(RCUiConfig.DataKey.SelectedBattleParams) as SelectedBattleParams ?? new SelectedBattleParams();

            //bind mode and arena
            battleMode = BattleParams.Mode;
            arenaId = BattleParams.Arena;

            //mission config
            if (BattleParams.Mode == BattleModes.Pve)
            {
                // PvE reads the mission chosen in the UI through GetData, unlike the PopData calls
                // above.
                CurrentMission = Root.Instance.PersistentData.GetData(RCUiConfig.DataKey.SelectedMission) as Mission;
            }
            else //pvp has a generic template mission
            {
                CurrentMission = BattleParams.MissionTemplate;
            }

            //configurate battle
            BattleConfig = new BattleConfig(user);
            if (BattleParams.Mode == BattleModes.Pve)
            {
                BattleConfig.InitPveBattle(user.GetTeam(0), CurrentMission);
            }
            else
            {
                BattleConfig.InitPvpBattle(BattleParams.Arena, user.GetTeam(0), BattleParams.Pvp, CurrentMission);
            }

            LoadStepAction(15);
            yield return 0;

            // The cache is told whether the current mission is listed in LessUnitsMissionIds.
            BattleCache = RCBattleCache.CreateInstance(transform, Defs.LessUnitsMissionIds.Contains(CurrentMission.Id));
            yield return 0;

            LoadStepAction(20);

            battleVisual = new BattleVisual(this);
            yield return StartCoroutine(BattleVisual.Load(reinitBattle));
            // The pool can only be initialised after Load, because it needs the visual's Context
            // and factory config.
            BattleCache.Init(BattleVisual.Context, BattleVisual.Factory.Cfg);

            MissionEnvParam.Param missionRec = battleVisual.Context.BattleEnv.MissionUnityParams.Params.Find(x => x.Mission == CurrentMission.Id);
            // For example, a mission entry with SlowdownCoef 0.5 halves every time step that
            // Update feeds to the logic.
            BattleSpeedCoef = missionRec == null ? 1 : missionRec.SlowdownCoef;

            LoadStepAction(25);
            yield return 0;

            // Init & link the combat logic
            battleLogic = new BattleECSFactory().Create(BattleVisual.Factory, BattleConfig.GlobalParams, BattleParams.Mode, BattleParams.BattleRandom);
            LoadStepAction(30);

            //Register battle handlers
            BattleVisual.RegisterHandlers(BattleLogic);

            yield return 0;

            // Init the logic and setup the entities
            LoadStepAction(30);
            // Handlers were registered on the logic above, before entities are set up here.
            BattleLogic.InitEntities(BattleConfig, user.Data, BattleParams.BattleRandom);
            yield return 0;

            // Get the 2 models use to link the local ui and init the battle
            IBattleUiModel battleUiModel = BattleLogic.GetBattleModel(BattleLogic.PlayerId);
            IBattleUiModel enemyBattleUiModel = BattleLogic.GetBattleModel(BattleLogic.EnemyId);
            LoadStepAction(40);
            yield return 0;

            BattleVisual.Init(BattleLogic, battleUiModel, enemyBattleUiModel);

            LoadStepAction(80);

            yield return 0;

            LoadStepAction(100);

            yield return 0;

            LevelLoadingVisual.Hide();
            new Event(Types.BattleLoaded, string.Empty).Send();
            // Setting init last keeps Update from touching logic or visual while loading is still
            // in progress.
            init = true;

            // Hotseat battles are not reported to analytics.
            if (BattleParams.Mode != BattleModes.Hotseat)
            {
                AnalyticsManager.Instance.TrackLevelStart(BattleParams, battleLogic, BattleConfig, BattleParams.Pvp);
            }

            battleStartTime = TimeUtils.UnixTimeNow();
            yield return 0;
            // LoadFinishAction fires one frame after init is set.
            if (LoadFinishAction != null)
            {
                LoadFinishAction();
            }
        }

        private void Update()
        {
            if (init)
            {
                // Example: a deltaTime of 0.016 s at coefficient 1.5 gives 24 ms. The int cast
                // drops fractions, and pausing sends 0 so that logic and scheduler stand still.
                int elapsedTimeMs = paused ? 0 : (int)(Time.deltaTime * 1000 * BattleSpeedCoef);
                BattleLogic.Update(elapsedTimeMs);
                BattleVisual.Update();
                BattleScheduler.Update(elapsedTimeMs);

                // The PvP limit uses wall-clock Unix time against PvpBattleDurationLimitSec, so
                // pausing and battle speed do not stretch it.
                if (battleMode == BattleModes.Pvp && !pvpBattleTimeElapsed && TimeUtils.UnixTimeNow() - battleStartTime > Root.Instance.Session.Data.Globals.PvpBattleDurationLimitSec)
                {
                    pvpBattleTimeElapsed = true;
                    Pause(false);
                    WindowController wc = Root.Instance.UiManager.WindowManager.GetActualWindow();
                    if (wc != null)
                    {
                        Root.Instance.UiManager.WindowManager.CloseWindow(wc.Name, true);
                    }

                    // The message callback first raises quit on the logic and then loads the Map
                    // scene.
                    UiMessageBox.OpenMessage(string.Empty, Root.Instance.Text.GetText("STR_PVP_TIMEOUT_BATTLE"), () =>{
                        Quit();
                        Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map);
                    }, true);
                }
            }
        }

        private void OnApplicationQuit()
        {
            released = true; //don't call Release if we're quitting
            Root.Instance.UiManager.EventDispatcher.Unregister(OnEvent);
        }

        private void Release()
        {
            // With a pending ReinitBattle, the pool, prefab cache and environment are kept for the
            // next load.
            if (Root.Instance.PersistentData.GetData(RCUiConfig.DataKey.ReinitBattle) == null)
            {
                BattleCache.Release();
                // Collects the definition ids of the non-null slots in team 0 and passes them to
                // PrefabCache.Clear.
                var loadedPrefabs = Root.Instance.Session.User.GetTeam(0).Where(x => x != null).Select(unitStat => unitStat.DefinitionId).ToList();
                Root.Instance.Res.PrefabCache.Clear(loadedPrefabs);

                //destroy environment
                if (BattleVisual.Context.BattleEnv != null)
                {
                    Destroy(BattleVisual.Context.BattleEnv.gameObject);
                }
            }
            else
            {
                Dbg.Log.Warning("BattleSession.Release() keeping pool and cache - ReinitBattle");
            }
        }

        private void OnDestroy()
        {
            // This is skipped when the application is quitting, since OnApplicationQuit has
            // already unregistered and set released.
            if (!released)
            {
                Release();
                Root.Instance.UiManager.EventDispatcher.Unregister(OnEvent);
            }

            if (QuitAction != null)
            {
                QuitAction();
            }
        }
    }
}
