/*
 * Runs the pre-battle versus screen. Init wires the buttons, creates the data loader and calls
 * Refresh, which treats a Params argument as PVP and anything else as PVE using the mission stored
 * in persistent data. The battle button stays disabled until the intro animation ends. Clicking it
 * checks the cost, pushes SelectedBattleParams and sends the start action. The response loads the
 * game scene, mirrors its load progress and closes the window when loading finishes. While the
 * window is open, the HUD is raised above it showing only coins and gems.
 */
using System;
using System.Collections.Generic;
using App.Battle;
using App.Db;
using App.Net.Api;
using App.Ui;
using App.Usr;
using App.Usr.Data;
using App.Vis;
using Lib.Ui;
using Lib.Ui.Evt;
using UnityEngine;

namespace App.Ui
{

    /// <summary>
    /// Mixed class used to show a versus screen before a mission
    /// Provide optional params to show opponent info in case pvp 
    /// </summary>
    [RequireComponent(typeof(VersusWindowView))]
    public class VersusWindowController : WindowController
    {
        /// <summary>
        /// Its OnAnimEnd is set in Init so the end of the intro animation enables the battle
        /// button.
        /// </summary>
        [SerializeField]
        AnimationHelpController versusAnimHlp;

        /// <summary>
        /// Open parameters. Passing any instance switches the window into PVP mode, and Opponent is
        /// then used to fill the enemy side.
        /// </summary>
        public class Params
        {
            public UserInfo Opponent;
            public string Arena;
            public bool Revenge;
            public bool Retry;
            public int MessageId;
            public int Seed;
            public bool Sync;
            public bool AsEnemyPlayer;
            public bool Map;
            public string MissionId;
        }

        // UI
        public List<SlotController> PlayerSlots;
        public List<SlotController> EnemySlots;

        public VersusWindowView View { get { return view; } }
        public Params Parameters { get { return parameters; } }

        // DATA
        private Params parameters;
        private VersusWindowView view;
        private VersusWindowDataLoader loader;
        private Mission mission;
        private bool isPVP;
        /// <summary>
        /// HUD panels that were active before AcquireHud; ReleaseHud restores them.
        /// </summary>
        private MainHudView.Panels[] activeHudPanels;

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<VersusWindowView>();
            // Kept full until a battle starts; StartMission resets it to 0 and load progress
            // refills it.
            view.BattleLoadingImage.fillAmount = 1f;
            view.OpenFinished += OnOpenFinished;
            view.CloseFinished += OnCloseFinished;
        }

        void AcquireHud()
        {
            MainFrameController mainFrame = Root.Instance.UiManager.GetController<MainFrameController>();

            if (mainFrame != null)
            {
                int lastOrder = Root.Instance.UiManager.WindowManager.GetLastWindowCanvasOrder();
                MainHudController hud = Root.Instance.UiManager.GetController<MainFrameController>().Hud<MainHudController>();

                // Saved before SetHudPanels replaces them with coins and gems only.
                activeHudPanels = hud.HudView.GetActiveHudPanels();

                // Placing the HUD 100 orders above the topmost window keeps it drawn over this
                // one; a last order of 20 gives 120.
                hud.HudView.SetSortingOrder(lastOrder + 100);
                hud.HudView.SetHudPanels(MainHudView.Panels.CoinsPanel, MainHudView.Panels.GemsPanel);
            }
        }

        void OnOpenFinished(Window window)
        {
            AcquireHud();
        }
        void OnCloseFinished(Window window)
        {
            ReleaseHud();
        }

        void ReleaseHud()
        {
            int lastOrder = Root.Instance.UiManager.WindowManager.GetLastWindowCanvasOrder();
            MainFrameController mainFrame = Root.Instance.UiManager.GetController<MainFrameController>();

            if (mainFrame != null)
            {
                MainHudController hud = mainFrame.Hud<MainHudController>();
                hud.HudView.SetHudPanels(activeHudPanels);
                hud.HudView.SetSortingOrder();
            }
        }

        public override void Init(object param)
        {
            // Keeps the window alive across the game scene load, so it can show progress and close
            // itself from BattleSession's LoadFinishAction.
            DestroyOnSceneLoad = false;
            versusAnimHlp.OnAnimEnd = OnPrebattleAnimFinished;
            view.BattleButton.onClick.AddListener(OnStartBattleClick);
            // Only OnPrebattleAnimFinished turns this back on.
            view.BattleButton.enabled = false;
            view.BtnBack.BackKeyClick = true;
            view.BtnBack.InjectUiContext(Context);
            view.BtnBack.onClick.AddListener(() =>
            {
                // Closes by GameObject name (this.name), whereas the load callbacks close by the
                // window's Name.
                Context.WindowManager.CloseWindow(this.name);
            });
            view.MakeFullscreen();
            // The loader must exist before Refresh, which calls into it.
            loader = new VersusWindowDataLoader(this);
            Refresh(param);
        }



        public void Refresh(object param)
        {
            parameters = param as Params;
            isPVP = parameters != null;
            // Cards from an earlier load are destroyed first, so a repeated Refresh doesn't leave
            // old cards in the slots.
            ClearAllSlots();

            loader.LoadStamina();
            if (isPVP)
            {
                loader.LoadPVP(parameters.Opponent);
            }
            else
            {
                // The PVE mission is kept in mission because GetBattleCost and StartMission use it
                // later.
                mission = Root.Instance.PersistentData.GetData(RCUiConfig.DataKey.SelectedMission) as Mission;
                loader.LoadPVE(mission);
            }
        }

        public void ClearAllSlots()
        {
            for (int i = 0; i < EnemySlots.Count; i++)
            {
                if (EnemySlots[i].Card != null)
                {
                    // PopCard takes the card out of the slot, and its GameObject is then
                    // destroyed.
                    Destroy(EnemySlots[i].PopCard().gameObject);
                }
            }

            for (int i = 0; i < PlayerSlots.Count; i++)
            {
                if (PlayerSlots[i].Card != null)
                {
                    Destroy(PlayerSlots[i].PopCard().gameObject);
                }
            }
        }

        /// <summary>
        /// Places cards into slots in order. With skipEmptySlots, null entries use no slot and
        /// every slot left without a card is hidden. Without it, each null leaves its slot empty.
        /// For cards [A, null, B], skipping puts B in slot 1 and hides slots 2 onward; not skipping
        /// puts B in slot 2 and leaves slot 1 empty. slots must hold as many entries as the index
        /// reaches, or the indexer throws.
        /// </summary>
        public void AddCardsSlots(List<CardController> cardControllers, List<SlotController> slots, bool skipEmptySlots)
        {
            var index = 0;
            for (int i = 0; i < cardControllers.Count; i++)
            {
                var cardController = cardControllers[i];
                if (cardController != null)
                {
                    var slot = slots[index++];
                    cardController.SetCardType(CardController.CardType.Team);

                    slot.AddCard(cardController);

                    // Taps open the card detail, and level-ups refresh the shown team power.
                    cardController.SelectAction += OnCardSelect;
                    cardController.CardLeveledUp += OnCardLevelUp;

                    // Removing DragComponent stops cards from being dragged out of the versus
                    // slots.
                    Destroy(cardController.GetComponent<DragComponent>());
                }
                else if (!skipEmptySlots)
                {
                    index++;
                }
            }

            if (skipEmptySlots)
            {
                slots.ForEach((x) =>
                {
                    if (x.Card == null)
                    {
                        x.gameObject.SetActive(false);
                    }
                });
            }
        }

        public void OnCardSelect(CardController cardController)
        {
            cardController.ShowDetail("detail_info");
        }

        public void OnCardLevelUp(CardController cardController)
        {
            loader.RefreshTeamPower();
        }

        void DisableCards()
        {
            foreach (var item in PlayerSlots)
            {
                if (item.Card != null)
                {
                    // Once the battle starts, clearing SelectAction stops taps from opening card
                    // details, and upgrade animations are switched off.
                    item.Card.SelectAction = null;
                    item.Card.CardCounterBar.PlayForUpgradeAnims(false);
                }
            }
            foreach (var item in EnemySlots)
            {
                if (item.Card != null)
                {
                    item.Card.SelectAction = null;
                    item.Card.CardCounterBar.PlayForUpgradeAnims(false);
                }
            }
        }

        /// <summary>
        /// PVP uses the global PVP stamina cost. PVE returns the mission's own cost, so it relies
        /// on Refresh having stored mission.
        /// </summary>
        public Cost GetBattleCost()
        {
            if (isPVP)
            {
                return new Cost()
                {
                    Stamina = Root.Instance.Session.User.Data.Globals.PVPBattleStaminaCost
                };
            }
            return mission.Cost;
        }

        void OnStartBattleClick()
        {
            Cost battleCost = new Cost();

            // When the "infinite_stamina" experiment passes, the cost stays a default Cost instead
            // of the battle cost.
            if (!Root.Instance.Experimentation.Passes("infinite_stamina"))
            {
                battleCost = GetBattleCost();
            }

            if (Context.User.CanPay(battleCost))
            {
                DisableCards();
                StartMission(mission);
                view.BtnBack.gameObject.SetActive(false);
            }
            else
            {
                // If the cost can't be paid, the stamina flow opens with the not-enough-stamina
                // message and the window stays as is.
                HudHelper.OnStaminaClick(Root.Instance.Session.User, "STR_NOT_ENOUGH_STAMINA", null);
            }
        }

        void StartMission(Mission mission)
        {
            view.BattleButton.Enabled = false;
            view.BattleLoadingImage.fillAmount = 0;
            view.BattleText.text = Context.TextManager.GetText("STR_LOADING");
            view.FightButtonAnimator.Stop();
            // The counter stops following stamina changes, and its buttons are disabled while the
            // start request runs.
            view.StaminaCounter.UnregisterStaminaChange();
            view.StaminaCounter.EnablePlusButton(false);


            // Stored under SelectedBattleParams for the battle to read. Seed scales Random.value
            // (0 to 1) to 0..1000000, so 0.25 gives 250000. PVE gets an empty arena and no
            // opponent.
            var selectedParams = new SelectedBattleParams
            {
                FriendId = null,
                Mode = isPVP ? BattleModes.Pvp : BattleModes.Pve,
                Pvp = isPVP ? parameters.Opponent : null,
                Revenge = isPVP ? parameters.Revenge : false,
                Retry = isPVP ? parameters.Retry : false,
                Arena = isPVP ? parameters.Arena : string.Empty,
                Seed = (int)(UnityEngine.Random.value * 1000000),
                Opponent = parameters != null ? parameters.Opponent : null
            };

            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.SelectedBattleParams, selectedParams);
            Root.Instance.UiManager.WindowManager.CloseWindow(RCUiConfig.Window.LoseWindow, true);

            if (isPVP)
            {
                // Set user as played
                Root.Instance.DataSaver.Save(parameters.Arena, "played");

                // Close arenaWindow while loading next window
                Root.Instance.UiManager.WindowManager.CloseWindow(RCUiConfig.Window.ArenaWindow, true);

                // Revenge and retry battles start from the message id; a fresh match starts from
                // the opponent's key.
                if (parameters.Revenge || parameters.Retry)
                {
                    Context.User.Actions.StartPvpMission(parameters.Arena, parameters.MessageId, OnStartPvpMissionResponse);
                }
                else
                {
                    Context.User.Actions.StartPvpMission(parameters.Arena, parameters.Opponent.Key, OnStartPvpMissionResponse);
                }
                // Save last arena played
                Root.Instance.DataSaver.Save(RCUiConfig.DataKey.LastPlayedArenaId, parameters.Arena);
            }
            else
            {
                Context.User.Actions.StartMission(mission.Id, OnStartMissionResponse);
            }
            // Sends the queued start action; the response callback carries the flow on.
            Context.User.Actions.FlushActions();
        }

        void OnStartMissionResponse(StartMissionResponse resp)
        {
            Root.Instance.UiManager.HideNetActionLoading();
            // After the game scene loads, BattleSession's step values (0–100) drive the loading
            // bar, so 45 gives 0.45. The window closes itself when loading finishes.
            Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Game, null, false, () =>
            {
                BattleSession nextBattleSession = FindObjectOfType<BattleSession>();
                nextBattleSession.LoadStepAction += (int v) =>
                {
                    view.BattleLoadingImage.fillAmount = v / 100.0f;
                };

                nextBattleSession.LoadFinishAction += () =>
                {
                    Root.Instance.UiManager.WindowManager.CloseWindow(this.Name);
                };
            }, false);
        }

        void OnStartPvpMissionResponse(StartPvpMissionResponse resp)
        {
            // The params pushed in StartMission are updated in place with the mission template
            // from the response. The PVP mission id is pushed as a string before the game scene
            // loads.
            SelectedBattleParams battleParams = (Root.Instance.PersistentData.GetData(RCUiConfig.DataKey.SelectedBattleParams) as SelectedBattleParams);
            battleParams.MissionTemplate = Context.User.Data.Missions[resp.MissionTemplate];
            Root.instance.PersistentData.PushData(RCUiConfig.DataKey.PvpMissionId, resp.PvpMissionId.ToString(), true);

            Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Game, null, false, () =>
            {
                BattleSession nextBattleSession = FindObjectOfType<BattleSession>();
                nextBattleSession.LoadStepAction += (int v) =>
                {
                    view.BattleLoadingImage.fillAmount = v / 100.0f;
                };

                nextBattleSession.LoadFinishAction += () =>
                {
                    Root.Instance.UiManager.WindowManager.CloseWindow(this.Name);
                };
            }, false);
        }

        void OnPrebattleAnimFinished()
        {
            view.BattleButton.enabled = true;
            // Broadcasts a WindowOpenFinished event tagged "PrebattleAnimFinished" once the battle
            // button is usable.
            Lib.Ui.Evt.Event evt = new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.WindowOpenFinished, "PrebattleAnimFinished", null);
            evt.Send();
        }

        void OnDestroy()
        {
        }
    }
}
