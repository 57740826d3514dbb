/*
 * Sets up and tears down the battle HUD. Awake hides the object until Init runs. Init activates
 * it, stores the params and registers for UI events, then fills both summoner profiles, builds one
 * unit button per model entry, binds the energy bar, and wires pause and autoplay. It shows a
 * time-scale slider when the cheat experiment passes, and finally gives every button a
 * back-reference. LeaveScene undoes the event registrations and restores time scale. Unit clicks
 * go through OnUnitUse to UnitUseAction, and a BattleFinished event hides the HUD.
 */
using System;
using App.Vis;
using Lib.Ui;
using Lib.Ui.Evt;
using UnityEngine;
using System.Collections.Generic;
using App.Battle;
using Lib.Ui.Comp;
using UnityEngine.EventSystems;
using App.Usr.Data;
using App.Db;
using App.Battle.Components;
using System.Linq;
using Lib.Vis;

namespace App.Ui
{
    public class GameSceneController : UiSceneController
    {
        public GameSceneController.Param Params { get; private set; }
        
        public Action<BattleButtonController> UnitUseAction;
        public Action<BattleButtonController> ConsumableUseAction;
        public Action<BattleButtonController> EnergyUpgradeUseAction;
        protected GameSceneView gameView { get; set; }

        protected List<BattleButtonController> allButton;

        // player info controllers
        public NewEnergyBar NoCostEnergyBar;
        public SummonerProfile PlayerProfile;
        public SummonerProfile EnemyProfile;
        public BattleButtonController GetButtonCntr(IBattleUiButtonModel model)
        {
            // Matches by reference identity, not by value, and returns null when no button holds
            // that model.
            return allButton.Find(x => object.ReferenceEquals(x.Params.BattleButton, model));
        }

        protected override void Awake()
        {
            base.Awake();

            gameObject.SetActive(false);
            allButton = new List<BattleButtonController>(); 

            isAutoPlay = false; 
        }

        public override void Init(object param)
        {
            gameObject.SetActive(true);

            Params = param as GameSceneController.Param; 
            gameView = View as GameSceneView; 

            Root.Instance.UiManager.EventDispatcher.Register(OnEvent);

            InitSummonerProfiles();
            InitUnitPanel();
            InitEnergyBar();
            InitPause();
            InitAutoPlay();

            // LeaveScene repeats this same check, so DisableCheat pairs with InitCheat.
            if (Root.Instance.Experimentation.Passes("cheat_enabled"))
                InitCheat();

            // This runs after InitUnitPanel, so every created button gets the back-reference.
            allButton.ForEach( x=>{
                x.GameSceneController = this;
            });
        }

        public override void LeaveScene()
        {
            // Removes the handler each button registered in its own Awake.
            allButton.ForEach(x => x.UnregisterEventDispatcher());

            Root.Instance.UiManager.EventDispatcher.Unregister(OnEvent);

            if (Root.Instance.Experimentation.Passes("cheat_enabled"))
                DisableCheat();
        }

        void InitSummonerProfiles()
        {
            PlayerProfile.playerName.text = !string.IsNullOrEmpty(Root.Instance.Session.User.Name) ? Root.Instance.Session.User.Name : "You";
            // The portrait is replaced only when a sprite arrives; a null result keeps the current
            // one.
            StartCoroutine(UiHelper.GetProfilePhoto(spr => {
                if(spr != null)
                {
                    PlayerProfile.portrait.sprite = spr;
                }
            }, Root.Instance.Session.User.Customization));

            // Takes the first player-side character visual. If none exists, player is null and the
            // next line throws.
            var player = Params.BattleSession.BattleVisual.Manager.VisualEntities.Find( x => (x as Visual).Type == Visual.VisType.Character && (x as Visual).Side == CombatSide.Player) as Visual;
            // The profile's HP bar follows the hpCoef reported on each hit.
            player.OnVisualHit += (visual, hpCoef) => {PlayerProfile.SetHP(hpCoef);};

            var enemy = Params.BattleSession.BattleVisual.Manager.VisualEntities.Find( x => (x as Visual).Type == Visual.VisType.Character && (x as Visual).Side == CombatSide.Enemy) as Visual;
            enemy.OnVisualHit += (visual, hpCoef) => { EnemyProfile.SetHP(hpCoef); };


            // PvP and hotseat battles show the opponent's name, falling back to their Id, and
            // their photo.
            if(Params.BattleSession.BattleMode == BattleModes.Pvp || Params.BattleSession.BattleMode == BattleModes.Hotseat)
            {
                var opp = Params.BattleSession.BattleParams.Opponent;
                EnemyProfile.playerName.text = !string.IsNullOrEmpty(opp.Name) ? opp.Name : opp.Id;

                StartCoroutine(UiHelper.GetProfilePhoto(spr => {
                    if(spr != null)
                    {
                        EnemyProfile.portrait.sprite = spr;
                    }else
                    {
                        // Without a photo, the "enemySummoner" icon is used instead.
                        Root.Instance.AsyncFactory.Ui.GetProfileIcon("enemySummoner", (s) => { EnemyProfile.portrait.sprite = s; }, EnemyProfile.portrait);
                    }
                }, opp.Customization));
            }else
            {
                var summoner = Params.BattleSession.CurrentMission.EnemyTeam.Name;
                // The enemy team's name selects the summoner entry, whose name is looked up as
                // localized text.
                EnemyProfile.playerName.text = Root.Instance.Text.GetText( Root.Instance.Session.Data.EnemySummoners[summoner].Name );
                // Cleared first so no stale sprite shows while the icon loads.
                EnemyProfile.portrait.sprite = null;
                Root.Instance.AsyncFactory.Ui.GetProfileIcon(Params.BattleSession.CurrentMission.EnemyTeam.SkinId, (spr) => 
                {
                    EnemyProfile.portrait.sprite = spr;

                    // A skin with no icon falls back to the "portal" icon.
                    if(spr == null)
                    {
                        Root.Instance.AsyncFactory.Ui.GetProfileIcon("portal", (sprDefault)=>{ EnemyProfile.portrait.sprite = sprDefault; }, EnemyProfile.portrait);
                    }
                }, EnemyProfile.portrait);
            }
        }

        void InitUnitPanel()
        {
            // The button found under UnitSlot1/Unit serves as the prototype. The first entry
            // reuses it and each later entry clones it; for example, three entries give the
            // prototype plus two clones.
            var btnPrototype = GameObjectExtensions.FindDeep(GameObjectExtensions.FindDeep(gameObject, "UnitSlot1", null), "Unit", null).GetComponent<BattleButtonController>();

            for (int i = 0; i < Params.BattleUiModel.UnitButtons.Count; i++)
            {
                var entity = Params.BattleUiModel.UnitButtons[i].Entity;
                var unitStatsComp = Params.BattleLogic.Lookup.Stats[entity];
                var unitDef = Root.Instance.Session.Data.Units[unitStatsComp.Id];

                BattleButtonController btn = null;
                if (i == 0)
                {
                    btn = btnPrototype;
                }
                else
                {
                    btn = Instantiate(btnPrototype.gameObject).GetComponent<BattleButtonController>();
                }

                // Names run BtnUnit_0, BtnUnit_1 and so on, so each button has a unique name for
                // name-matched UI events.
                btn.View.Button.name = "BtnUnit_" + i;

                btn.View.SetLevel(Root.Instance.Text.GetText("STR_LEVEL") + " " + unitStatsComp.Level);
                // The context must be injected before Init, because Init passes Context to the
                // view, which reads its text manager.
                btn.InjectUiContext(Context);
                // IconNativeSize is left false. The path is non-empty, so the portrait loads
                // whenever the model names an image.
                btn.Init(new BattleButtonController.Param()
                {
                    BattleButton = Params.BattleUiModel.UnitButtons[i],
                    PrototypePath = "Prefabs/Battle/Units/UiPrototypes/",
                });
                btn.View.SetRarity(unitDef.Rarity);
                // Adding this after Init still works, because the click listener reads UseAction
                // at click time.
                btn.UseAction += OnUnitUse;

                allButton.Add(btn);

                gameView.AddUnit(btn.View, btnPrototype.gameObject.transform.localPosition);
            }
        }

        void InitEnergyBar()
        {
            NoCostEnergyBar.ReachargableValue = Params.BattleUiModel.Energy;
        }

        void InitPause()
        {
            gameView.BtnPause.onClick.AddListener(()=>
            {
                // Pauses the battle session and the view before opening the pause menu, whose
                // OnPause callback drives the view's pause state from then on.
                Params.BattleSession.Pause(false);

                gameView.Pause(true);

                Context.WindowManager.OpenWindow("PvpPauseMenuWindow", new PauseMenuController.PauseParams()
                {
                    Battle = Params.BattleSession,
                    OnPause = x => { gameView.Pause(x); }
                }, true, false, false);
            });
        }

        void InitCheat()
        {
            gameView.TimeSlider.gameObject.SetActive(true);
            // The slider value becomes the global time scale directly.
            gameView.TimeSlider.onValueChanged.AddListener(x => { Time.timeScale = x; });
        }

        void DisableCheat()
        {
            // Restores normal speed so a slider change made during battle does not outlast the
            // scene.
            Time.timeScale = 1f;
        }

        void InitAutoPlay()
        {
            gameView.BtnAutoPlay.gameObject.SetActive(false);
        }


        bool isAutoPlay;

        protected void OnUnitUse(BattleButtonController unit)
        {
            // The press animation plays only when a handler exists to receive the click.
            if(UnitUseAction != null){
                UnitUseAction(unit);
                unit.View.PlayPressAnimation();
            }
        }

        /// <summary>
        /// Virtual so that subclasses can hide more when the battle finishes.
        /// </summary>
        protected virtual void HideGameUI()
        {
            gameView.HideGameUI();
            NoCostEnergyBar.gameObject.SetActive(false);
            PlayerProfile.gameObject.SetActive(false);
            EnemyProfile.gameObject.SetActive(false);
        }

        void OnEvent(Lib.Ui.Evt.Event evt)
        {    
            if(evt.Type == Lib.Ui.Evt.Types.BattleFinished)
            {
                HideGameUI();
            }
        }

        public class Param 
        {
            public BattleLogic BattleLogic;
            public IBattleSession BattleSession;
            public IBattleUiModel BattleUiModel;
            public IBattleUiModel EnemyBattleUiModel;
        }
    }
}
