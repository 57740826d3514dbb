/*
 * Builds and runs the visual side of one battle. The calls must come in this order: first Load, a
 * coroutine that creates the shared Context, effects, factory, sound handler, saved unit intros
 * and the environment. Then RegisterHandlers, which creates the BattleHandler and subscribes it
 * and the sound handler to the logic's events. Then one of the Init overloads; Init with logic
 * routes the game scene's unit, consumable and energy-upgrade actions to the BattleHandler, so it
 * throws if RegisterHandlers has not run. After that, Update, SetBattleSpeed, Pause and Resume act
 * on the effects and on every visual held by Manager.
 */
using System.Collections;
using App.Battle;
using App.Battle.Components;
using App.Ui;
using App.Vis.Eff;
using Lib.Snd;
using UnityEngine;

namespace App.Vis
{
    /// <summary>
    /// The visual side of one battle: loads the environment, builds the factory, effects and sounds,
    /// turns the logic's events into visuals through the BattleHandler and links the game scene's
    /// buttons to it.
    /// </summary>
    public class BattleVisual
    {
        /// <summary>
        /// What the end-of-battle windows are opened with.
        /// </summary>
        public class BattleResult
        {
            public enum ResultStatus
            {
                Won,
                Lost
            }

            public bool Won;
            public BattleModes Mode;
            public string BattleId;
            public string ArenaId;
            public int Trophies;
            public int PlayerCrowns;
            public int EnemyCrowns;

            /// <summary>
            /// Derived from Won alone: true gives Won and false gives Lost, with no third state.
            /// </summary>
            public ResultStatus Status
            {
                get { return Won ? ResultStatus.Won : ResultStatus.Lost; }
            }
        }

        /// <summary>
        /// The battle session whose config, level and current mission drive loading and Init.
        /// </summary>
        private readonly IBattleSession session;

        public Context Context { get; private set; }
        public IEffectManager Effects { get; private set; }
        public BattleVisualManager Manager { get; private set; }
        public IBattleFactory Factory { get; private set; }
        public SoundHandler SoundHandler { get; private set; }
        public BattleHandler BattleHandler { get; private set; }
        public GameSceneController UiGame { get; private set; }
        /// <summary>
        /// Units whose introduction the player has seen, kept under UnitIntros.
        /// </summary>
        public IntrodactibleUnits IntroUnits { get; private set; }

        /// <summary>
        /// Only stores the session; every other property stays null until Load runs.
        /// </summary>
        public BattleVisual(IBattleSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Builds the visual parts and loads and sets up the environment. On a reinit the
        /// environment kept from the last battle is used again.
        /// </summary>
        public IEnumerator Load(bool reinit)
        {
            // A fresh Context is built on every Load from Root's shared services; Effects and
            // BattleEnv are added to it below once they exist.
            Context = new Context()
            {
                ResourceManager = Root.Instance.Res,
                UIManager = Root.Instance.UiManager,
                BattleSession = session,
                BattleVis = this,
                PersistentData = Root.Instance.PersistentData,
                TextManager = Root.Instance.Text,
                Log = new Dbg.DefaultLogger()
            };
            Manager = new BattleVisualManager();
            Effects = new EffectManager(Context, RCEffectConfig.Create());
            // Effects goes into the context only after the EffectManager, which takes the context,
            // has been built.
            Context.Effects = Effects;
            Factory = new BattleFactory(new FactoryConfig()
            {
                UnitPath = Paths.UnitPrototypeDir,
                CharPath = Paths.CharacterPrototypeDir,
                EffPath = Paths.EffectDir,
                EnvPath = Paths.EnvDir
            }, Context);
            GameObject soundDefGo = Root.Instance.Res.LoadPrefab(Paths.SndDir + "UiSoundDefs");
            // If the sound definition prefab is missing, the handler gets a null SoundDef.
            SoundHandler = new SoundHandler(Context, soundDefGo != null ? soundDefGo.GetComponent<SoundDef>() : null, new RCSfxResolver());
            IntroUnits = new IntrodactibleUnits();
            // Saved intros are read only when the key exists; otherwise the new object is kept as
            // built.
            if (Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.UnitIntros))
                Root.Instance.DataSaver.GetSerializable(RCUiConfig.DataKey.UnitIntros, IntroUnits);

            LevelConfig level = session.BattleConfig.Level;
            // On a reinit the BattleEnv already in the scene is reused. If none is found, a new
            // one is loaded and reinit is cleared, so env.Init is told this is not a reinit.
            BattleEnv env = reinit ? Object.FindObjectOfType<BattleEnv>() : null;
            if (env == null)
            {
                GameObject envPrefab = null;
                // Waits for the environment prefab, which the callback hands over through
                // envPrefab.
                yield return Root.Instance.StartCoroutine(Factory.LoadEnv(level.EnvironmentId, prefab => envPrefab = prefab));
                env = Factory.CreateEnv(envPrefab);
                reinit = false;
            }
            Context.BattleEnv = env;

            var envParams = new BattleEnv.Params()
            {
                EnvToLoad = level.EnvironmentId,
                LevelLength = level.Distance
            };
            // Mission overrides apply only when the session has a mission with a matching entry in
            // the environment's params; otherwise just the level's environment id and distance are
            // used.
            if (session.CurrentMission != null && env.MissionUnityParams != null)
            {
                MissionEnvParam.Param missionParam = env.MissionUnityParams.Params.Find(x => x.Mission == session.CurrentMission.Id);
                if (missionParam != null)
                    envParams.ApplyMissionParam(missionParam);
            }
            // Load ends only after the environment's own Init coroutine has finished.
            yield return Root.Instance.StartCoroutine(env.Init(envParams, Context, reinit));
        }

        /// <summary>
        /// Starts the view of a battle without logic or game scene (the environment preview).
        /// </summary>
        public void Init()
        {
            Context.BattleEnv.SetInitialView();
        }

        /// <summary>
        /// Starts the view of the battle and hands the game scene its models, with its buttons
        /// going to the BattleHandler.
        /// </summary>
        public void Init(BattleLogic logic, IBattleUiModel battleUiModel, IBattleUiModel enemyBattleUiModel)
        {
            // With no GameSceneController among the UI controllers, the scene's buttons are simply
            // not wired.
            UiGame = Context.UIManager.Controllers.Find(x => x is GameSceneController) as GameSceneController;
            if (UiGame != null)
            {
                // Each UI action goes to both BattleHandler and SoundHandler, so both must exist
                // before this point.
                UiGame.UnitUseAction += BattleHandler.OnUnitUse;
                UiGame.UnitUseAction += SoundHandler.OnUnitUse;
                UiGame.ConsumableUseAction += BattleHandler.OnConsumableUse;
                UiGame.ConsumableUseAction += SoundHandler.OnConsumableUse;
                UiGame.EnergyUpgradeUseAction += BattleHandler.OnEnergyUpgradeUse;
                UiGame.EnergyUpgradeUseAction += SoundHandler.OnEnergyUpgradeUse;
                UiGame.Init(new GameSceneController.Param()
                {
                    BattleLogic = logic,
                    BattleSession = session,
                    BattleUiModel = battleUiModel,
                    EnemyBattleUiModel = enemyBattleUiModel
                });
            }
            // The mission-start sound plays only when the session has a current mission.
            if (session.CurrentMission != null)
                SoundHandler.OnMissionStarted(session.CurrentMission.Id);
            Context.BattleEnv.SetInitialView();
        }

        /// <summary>
        /// Creates the BattleHandler and subscribes it to the logic's events; with no logic (the
        /// preview) only the handler is made.
        /// </summary>
        public void RegisterHandlers(BattleLogic logic)
        {
            // The context gets the logic even when it is null, as in the preview.
            Context.BattleLogic = logic;
            EventReporter events = logic != null ? logic.Events : null;
            // In the preview the handler is built with null events, so it exists for Init but
            // receives nothing.
            BattleHandler = new BattleHandler(this, events);
            if (events == null)
                return;

            events.OnVictory += BattleHandler.OnBattleWon;
            events.OnLoss += BattleHandler.OnBattleLost;
            events.OnUnitCreated += BattleHandler.OnUnitCreated;
            // Unit creation also reaches the sound handler, which Load must already have created.
            events.OnUnitCreated += SoundHandler.OnUnitCreated;
            events.OnCharacterCreated += BattleHandler.OnCharacterCreated;
            events.OnProjectileCreated += BattleHandler.OnProjectileCreated;
            events.OnEntityDestroyed += BattleHandler.OnEntityDestroyed;
            events.OnEffectStarted += BattleHandler.OnEffectStarted;
            events.OnEffectEnded += BattleHandler.OnEffectEnded;
            events.OnEffectProgressed += BattleHandler.OnEffectProgress;
            events.OnPositionalEffectStarted += BattleHandler.OnPositionalEffectStarted;
            events.OnPositionalEffectMoved += BattleHandler.OnPositionalEffectMoved;
            events.OnPositionalEffectEnded += BattleHandler.OnPositionalEffectEnded;
            events.OnHit += BattleHandler.OnHit;
            events.OnSplashHit += BattleHandler.OnSplashHit;
            events.OnUnitDamaged += BattleHandler.OnUnitDamaged;
            events.OnUnitCriticallyDamaged += BattleHandler.OnUnitCriticallyDamaged;
            events.OnUnitHealed += BattleHandler.OnUnitHealed;
            events.OnUnitDying += BattleHandler.OnUnitDying;
            events.OnUnitAttacking += BattleHandler.OnUnitAttacking;
            events.OnUnitTimeSpeedChanged += BattleHandler.OnUnitTimeSpeedChanged;
            events.OnEnergyKillCharge += BattleHandler.OnEnergyKillCharge;
            events.OnFearApplied += BattleHandler.OnFearApplied;
            events.OnFearRemoved += BattleHandler.OnFearRemoved;
            events.OnSlowApplied += BattleHandler.OnSlowApplied;
            events.OnSlowRemoved += BattleHandler.OnSlowRemoved;
            events.OnBerserkApplied += BattleHandler.OnBerserkApplied;
            events.OnBerserkRemoved += BattleHandler.OnBerserkRemoved;
            events.OnHasteApplied += BattleHandler.OnHasteApplied;
            events.OnHasteRemoved += BattleHandler.OnHasteRemoved;
            events.OnInvulnerableApplied += BattleHandler.OnInvulnerableApplied;
            events.OnInvulnerableRemoved += BattleHandler.OnInvulnerableRemoved;
            events.OnPoisonApplied += BattleHandler.OnPoisonApplied;
            events.OnPoisonRemoved += BattleHandler.OnPoisonRemoved;
            events.OnDazedApplied += BattleHandler.OnDazedApplied;
            events.OnDazedRemoved += BattleHandler.OnDazedRemoved;
            events.OnMindControlApplied += BattleHandler.OnMindControlApplied;
            events.OnMindControlRemoved += BattleHandler.OnMindControlRemoved;
            // Chicken events go to the polymorph handlers.
            events.OnChickenApplied += BattleHandler.OnPolymorphApplied;
            events.OnChickenRemoved += BattleHandler.OnPolymorphRemoved;
            events.OnStealthApplied += BattleHandler.OnStealthApplied;
            events.OnStealthRemoved += BattleHandler.OnStealthRemoved;
            events.OnAuraAdded += BattleHandler.OnAuraAdded;
            events.OnAuraRemoved += BattleHandler.OnAuraRemoved;
            events.OnUnitCast += BattleHandler.OnUnitCast;
            events.OnPlayerFriendSummoned += BattleHandler.OnFriendSummoned;
            events.OnPlayerEnergyFull += BattleHandler.OnPlayerEnergyFull;
            events.OnItemLooted += BattleHandler.OnItemLooted;
        }

        public void Update()
        {
            // Advances the effects only; visuals are not updated here.
            Effects.Update();
        }

        /// <summary>
        /// Applies the session's speed to the animators of every visual.
        /// </summary>
        public void SetBattleSpeed(float speed)
        {
            // Every entry in VisualEntities must be a Visual; each one sets its own animator speed
            // through SetAnimatorSpeedExtern.
            Manager.VisualEntities.ForEach(x => (x as Visual).SetAnimatorSpeedExtern());
        }

        /// <summary>
        /// Stops the animators of visuals and effects; Resume starts them again at the battle speed.
        /// </summary>
        public void Pause()
        {
            Manager.VisualEntities.ForEach(x =>
            {
                var visual = x as Visual;
                // Visuals without an animator are skipped.
                if (visual.Animator != null)
                    visual.Animator.speed = 0f;
            });
            Effects.Pause(0f);
        }

        public void Resume()
        {
            // Speeds are set again through each visual, not restored from values saved by Pause.
            Manager.VisualEntities.ForEach(x => (x as Visual).SetAnimatorSpeedExtern());
            Effects.Resume();
        }
    }
}
