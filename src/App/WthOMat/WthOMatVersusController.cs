/*
 * Drives a two-player hotseat team selection screen fed by the two player controllers on the root.
 * Three fixed six-unit teams are loaded as cards into both players' team slots. After the intro
 * animation, buttons 0-2 on each controller choose a team and button 5 marks that player ready.
 * When both are ready, or the battle button is clicked, OnStartBattle locks the buttons, writes
 * player 1's team as the user's first team, builds hotseat battle parameters against player 2's
 * team on a random mission template, and loads the game scene. During loading the bar fills from
 * the session's progress, and the window closes when loading finishes.
 */
namespace App.WthOMat
{
    using System.Collections.Generic;
    using Lib.Ui;
    using UnityEngine;
    using App.Usr.Data;
    using UnityEngine.Events;
    using Usr;
    using WthOMat;
    using Db;
    using Ui;
    using System;
    using System.Linq;

    public class WthOMatVersusController : WindowController
    {
        [SerializeField] AnimationHelpController versusAnimHlp;

        public List<WthOMatVersusTeamController> Player1Teams;
        public List<WthOMatVersusTeamController> Player2Teams;

        private int player1SelectedTeam;
        private int player2SelectedTeam;
        private bool player1Ready;
        private bool player2Ready;
        private WthOMatVersusView versusView;


        /// <summary>
        /// Each inner list is one selectable team; buttons 0, 1 and 2 index into this list for both
        /// players, so three teams are needed. The same list feeds the cards and the battle units.
        /// </summary>
        private List<List<PublicUnit>> teams = new List<List<PublicUnit>>() {
            new List<PublicUnit>
            {
                new PublicUnit{Id="Peasant1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Angela1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Grandpa1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Druid1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Andre1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Lightning1",Level=1,EquippedPerks = new List<string>()},
            },
            new List<PublicUnit>()
            {
                new PublicUnit{Id="Tiny1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Berserker1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Mine1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Barrel1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Paladin1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="FirePillar1",Level=1,EquippedPerks = new List<string>()},
            },
            new List<PublicUnit>()
            {
                new PublicUnit{Id="MovingFront1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Warrior1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Assassin1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Queen1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Archer1",Level=1,EquippedPerks = new List<string>()},
                new PublicUnit{Id="Healing1",Level=1,EquippedPerks = new List<string>()},
            }
        };

        /// <summary>
        /// OnStartBattle picks one of these template ids at random and looks it up in the user's
        /// mission data.
        /// </summary>
        private List<string> missionTemplates = new List<string> { "ep01_main01", "ep01_main06", "ep01_main14", "ep02_main04", "ep02_main15" };

        /// <summary>
        /// Root.Instance must be a WthOMatRoot, or the casts throw. Each handler tags its presses
        /// with player index 0 or 1; OnStartBattle removes them through ClearListeners.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            versusView = View as WthOMatVersusView;

            ((WthOMatRoot)Root.Instance).Player1Controller.OnButtonPressed += (buttonIndex) =>
            {
                OnButtonPressed(0, buttonIndex);
            };

            ((WthOMatRoot)Root.Instance).Player2Controller.OnButtonPressed += (buttonIndex) =>
            {
                OnButtonPressed(1, buttonIndex);
            };
        }

        /// <summary>
        /// Button 5 sets ready and buttons 0-2 select a team; buttons 3 and 4 do nothing here, and
        /// a selection can still change after ready. Example: player 1 presses 2 then 5 and player
        /// 2 presses only 5, so player 2 keeps team 0 and the battle starts.
        /// </summary>
        private void OnButtonPressed(int playerIndex, int buttonIndex)
        {
            Debug.Log("player" + (playerIndex + 1) + ": " + buttonIndex);
            if (buttonIndex == 5)
            {
                if (playerIndex == 0) player1Ready = true; else player2Ready = true;
            }
            if (buttonIndex < 3)
            {
                if (playerIndex == 0) player1SelectedTeam = buttonIndex; else player2SelectedTeam = buttonIndex;
            }

            if (player1Ready && player2Ready) OnStartBattle();
        }
        public override void Init(object param)
        {
            // Assigns rather than adds the callback, so this handler replaces any earlier one; it
            // enables the buttons once the intro finishes.
            versusAnimHlp.OnAnimEnd = OnPrebattleAnimFinished;

            // Keeps this window alive across the game scene load, so it can show loading progress
            // and close itself when the session finishes loading.
            DestroyOnSceneLoad = false;

            versusView.MakeFullscreen();

            // The bar starts full; OnStartBattle resets it to 0 before loading.
            versusView.BattleLoadingImage.fillAmount = 1;

            // Builds the cards for every team into both players' slots.
            new WthOMatVersusDataLoader(this).LoadCards(teams);


            // The on-screen battle button starts the match without waiting for both ready flags.
            versusView.BattleButton.onClick.AddListener(OnStartBattle);


            Root.Instance.AsyncFactory.Ui.GetProfileIcon
                (
                    "enemySummoner"
                    , spr => versusView.EnemyProfileImage.sprite = spr
                    , versusView.EnemyProfileImage
                );

        }

        /// <summary>
        /// Listeners are cleared and all six buttons on both controllers are switched off first, so
        /// no more presses reach this controller during loading.
        /// </summary>
        private void OnStartBattle()
        {
            ((WthOMatRoot)Root.Instance).Player1Controller.ClearListeners();
            ((WthOMatRoot)Root.Instance).Player2Controller.ClearListeners();
            ((WthOMatRoot)Root.Instance).Player1Controller.SetButtonsStates(new List<bool>() { false, false, false, false, false, false });
            ((WthOMatRoot)Root.Instance).Player1Controller.SetEnergy(0);
            ((WthOMatRoot)Root.Instance).Player2Controller.SetButtonsStates(new List<bool>() { false, false, false, false, false, false });
            ((WthOMatRoot)Root.Instance).Player2Controller.SetEnergy(0);
            versusView.FightButtonAnimator.Stop();
            versusView.BattleButton.Enabled = false;
            versusView.BattleLoadingImage.fillAmount = 0;
            versusView.BattleText.text = "Loading";
            var enemy = new WthOMatDummyEnemy();
            // Player 2's chosen team becomes the dummy enemy's units; that enemy is used as both
            // Pvp and Opponent below.
            enemy.Units = teams[player2SelectedTeam];
            var cards = new Dictionary<int,string>();
            // Player 1's team is written as slot index to unit id into the user's team 0,
            // replacing its contents; team 1 gives 0 to Tiny1 through 5 to FirePillar1.
            for(int i=0;i<teams[player1SelectedTeam].Count;i++)
            {
                cards.Add(i, teams[player1SelectedTeam][i].Id);
            }
            Root.Instance.Session.User.Profile.Cards.Teams[0] = cards;
            // Next(n) returns 0 to n - 1, so any of the five templates can be picked.
            var missionTemplateId = missionTemplates[new System.Random().Next(missionTemplates.Count)];
            // Seed is Random.value scaled to the range 0 to 1000000.
            var battleParams = new Vis.SelectedBattleParams
            {
                FriendId = null,
                Mode = Battle.BattleModes.Hotseat,
                Pvp = enemy,
                Revenge = false,
                Retry = false,
                Arena = "ep01_arena01",
                Seed = (int)(UnityEngine.Random.value * 1000000f),
                Opponent = enemy,
                MissionTemplate = Root.Instance.Session.User.Data.Missions[missionTemplateId]
            };

            // Once the scene loads, the battle session is found to hook its progress; a load step
            // v is read as a percentage, so 40 gives a fill of 0.4. The window closes on
            // LoadFinishAction.
            Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Game, null, false, () =>
            {
                var battleSession = GameObject.FindObjectOfType<App.Vis.BattleSession>(); // noobish
                battleSession.LoadStepAction += (int v) =>
                {
                    versusView.BattleLoadingImage.fillAmount = v / 100f;
                };
                battleSession.LoadFinishAction += () =>
                {
                    Root.Instance.UiManager.WindowManager.CloseWindow(Name);
                };
            }, false, string.Empty);

            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.SelectedBattleParams, battleParams);
        }

        /// <summary>
        /// Pairs cards with slots by index, so slots needs at least as many entries as
        /// cardControllers; a null card leaves its slot empty.
        /// </summary>
        public void AddCardsSlots(List<CardController> cardControllers, List<SlotController> slots)
        {
            for (int i = 0; i < cardControllers.Count; i++)
            {
                CardController cardController = cardControllers[i];
                if (cardController != null)
                {
                    SlotController slot = slots[i];
                    cardController.SetCardType(CardController.CardType.Team);
                    slot.AddCard(cardController);
                }
            }
        }

        /// <summary>
        /// After the intro, buttons 0-2 and 5 are enabled and 3-4 disabled, matching the buttons
        /// OnButtonPressed handles; both energies are set to 0.
        /// </summary>
        private void OnPrebattleAnimFinished()
        {
            ((WthOMatRoot)Root.Instance).Player1Controller.SetButtonsStates(new List<bool>() { true, true, true, false, false, true });
            ((WthOMatRoot)Root.Instance).Player1Controller.SetEnergy(0);
            ((WthOMatRoot)Root.Instance).Player2Controller.SetButtonsStates(new List<bool>() { true, true, true, false, false, true });
            ((WthOMatRoot)Root.Instance).Player2Controller.SetEnergy(0);
        }



    }
}
