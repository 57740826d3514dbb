/*
 * Drives a battle scene that shows units without combat logic. Awake finds the BattleEnvSwitcher,
 * Start schedules Init half a second later, and Init runs a coroutine that builds a BattleConfig
 * for the current user, picks an environment, and loads and initialises a BattleVisual with no
 * logic attached. After that, Update ticks the visual each frame, while AddCharacter and AddUnit
 * spawn units through the visual's factory and report them to its battle handler. The
 * IBattleSession members return fixed values here, such as PvE mode, speed 1, and a null logic and
 * scheduler.
 */
using System.Collections;
using App.Battle;
using App.Battle.Components;
using App.Db;
using App.Ui;
using App.Usr;
using Lib.Res;
using UnityEngine;

namespace App.Vis
{
    public class BattlePreviewSession : MonoBehaviour, IBattleSession
    {
        private BattleEnvSwitcher envSwitcher;
        private BattleVisual battleVisual;

        public System.Action QuitAction { get; set; }
        public System.Action LoadFinishAction { get; set; }
        public System.Action<int> LoadStepAction { get; set; }
        public Mission CurrentMission { get; set; }

        public IBattlePool BattleCache { get; set; }
        public BattleConfig BattleConfig { get; set; }

        public BattleSessionScheduler BattleScheduler
        {
            get { return null; }
        }

        public BattleVisual BattleVisual
        {
            get { return battleVisual; }
        }

        public BattleLogic BattleLogic
        {
            get { return null; }
        }

        public BattleModes BattleMode
        {
            get { return BattleModes.Pve; }
        }

        public SelectedBattleParams BattleParams { get; set; }

        public string ArenaId
        {
            get { return "ep01_arena01"; }
        }

        public float BattleSpeedCoef
        {
            get { return 1; }
        }

        public void Pause(bool logicOnly = false)
        {
        }

        public void Resume()
        {
        }

        public void Quit()
        {
        }

        public void SetBattleSpeed(float speed)
        {
        }

        public void SetAutoplay(bool enable)
        {
        }

        private void Awake()
        {
            envSwitcher = FindObjectOfType<BattleEnvSwitcher>();
        }

        public void Start()
        {
            // Invoke finds Init by its name string, so the two must stay in step; by the time it
            // runs, Awake has already filled envSwitcher.
            Invoke("Init", 0.5f);
        }

        public void Init()
        {
            StartCoroutine(InitInternalCoroutine());
        }

        public IVisualUnit AddCharacter(Prototype prototype, byte stars, CombatSide side)
        {
            var unit = BattleVisual.Factory.CreateCharacter(new CharacterStats { Id = prototype.name }, 1);
            // Characters get a random position between -5 and 5, and their side plays no part.
            unit.Position = UnityEngine.Random.Range(-5f, 5f);
            BattleVisual.BattleHandler.OnCharacterCreated(unit);
            return unit;
        }

        public IVisualUnit AddUnit(Prototype prototype, byte stars, CombatSide side)
        {
            var unit = BattleVisual.Factory.CreateUnit(new UnitStats {Id = prototype.name, Stars = stars}, 1);
            float levelLength = BattleVisual.Context.BattleEnv.LevelLength;
            // Player units land between -0.5 and -0.1 of the level length and enemies between 0.1
            // and 0.5; for example, a length of 20 gives -10..-2 for the player and 2..10 for the
            // enemy, which leaves a gap around the centre.
            unit.Position = UnityEngine.Random.Range(side == CombatSide.Player ? -levelLength*0.5f : levelLength*0.1f, side == CombatSide.Player ? -levelLength*0.1f : levelLength * 0.5f);
            unit.SetAnimationState(AnimationStates.ToIdle);
            BattleVisual.BattleHandler.OnUnitCreated(unit, null);
            return unit;
        }

        private IEnumerator InitInternalCoroutine()
        {
            BattleConfig = new BattleConfig(Root.instance.Session.User);

            // When the switcher names no environment, the first entry of EnvList is used.
            string envToLoad = envSwitcher.GetEnvToLoad() ?? envSwitcher.EnvList[0];
            BattleConfig.Level.EnvironmentId = envToLoad;
            BattleConfig.Level.Distance = 15;

            battleVisual = new BattleVisual(this);
            yield return StartCoroutine(BattleVisual.Load(false)); //env is loaded in here
            BattleVisual.Init();
            // A preview has no BattleLogic, so handlers are registered with null.
            BattleVisual.RegisterHandlers(null);
            yield return 0;
        }

        private void Update()
        {
            // BattleVisual stays null until the coroutine creates it, so this check covers the
            // frames before and during loading.
            if (BattleVisual != null)
                BattleVisual.Update();
        }

        private void OnDestroy()
        {
            if (QuitAction != null)
            {
                QuitAction();
            }
        }
    }
}
