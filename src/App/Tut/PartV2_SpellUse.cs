/*
 * Builds a tutorial Part for a battle that first teaches the BtnUnit_3 spell button and then
 * nudges the player to spawn a unit from BtnUnit_0. It starts on BattleLoaded for the mission
 * named by stepData.Condition1, disables unit buttons 0 to 2 and autoplay, and waits for the spell
 * button to become enabled. Clicking the spell resumes the battle and schedules the spawn hint
 * check on the session's BattleScheduler. A second scheduled block arms the player-spawn listener
 * and re-enables buttons 0 to 2. Two captured flags, isPlayerSpawnUnit and isBattleFinished, are
 * written by event handlers and read by the spawn hint check to decide whether to pause and
 * highlight BtnUnit_0.
 */
#region

using System.Collections.Generic;
using App.Battle;
using App.Db;
using App.Ui;
using App.Vis;
using Lib.Ui;

#endregion

namespace App.Tut {
    public static class PartV2_SpellUse {
        public static Part Create(UiContext context, string id, TutorialStep stepData) {
            // This flag is captured by the delegates below. The player-spawn event sets it true, a
            // click on the highlighted BtnUnit_0 resets it to false, and playerSpawnHintAction
            // reads it.
            bool isPlayerSpawnUnit = false;
            // Set true by the BattleFinished listener, and nothing here resets it. After the
            // battle ends, the spawn hint therefore never pauses or highlights again.
            bool isBattleFinished = false;

            Part part = new Part(id);

            // Start the tutorial guide when the mission is loaded
            part.StartTrigger = new Trigger {
                Name = Lib.Ui.Evt.Types.BattleLoaded.ToString(),
                Param = string.Empty
            };

            // Only for certain missions at certain point
            MissionCondition condition1 = new MissionCondition();
            // Matches the mission's "Id" property against stepData.Condition1.
            condition1.PropertyConds.Add(new StringPropertyCondition {
                Name = "Id",
                StrValue = stepData.Condition1
            });
            part.Conditions.Add(condition1);


            // Pause the battle
            TAction pauseGameAction = new PauseGameAction(true, 0f);

            // Unpause the battle
            TAction unpauseGameAction = new PauseGameAction(false, 0f);


            TAction closeWinAction = new CloseWindowAction(
                RCUiConfig.Window.TutorialNarrator,
                context);

            /// Disable battle buttons
            var dicComponents = new Dictionary<OnOffComponentsAction.ComponentType, bool> {
                {OnOffComponentsAction.ComponentType.BATTLE_BUTTON, false}
            };
            // The disable map covers all three unit buttons plus BtnAutoPlay. BtnUnit_3 is left
            // out, so the spell button is not switched off.
            var dicButtons = new Dictionary<string, Dictionary<OnOffComponentsAction.ComponentType, bool>> {
                {"BtnUnit_0", dicComponents},
                {"BtnUnit_1", dicComponents},
                {"BtnUnit_2", dicComponents},
                {"BtnAutoPlay", dicComponents}
            };

            // And re-enable them
            var dicComponents2 = new Dictionary<OnOffComponentsAction.ComponentType, bool> {
                {OnOffComponentsAction.ComponentType.BATTLE_BUTTON, true}
            };
            // BtnAutoPlay is absent from the re-enable map, so autoplay stays off for the whole
            // part.
            var dicButtons2 = new Dictionary<string, Dictionary<OnOffComponentsAction.ComponentType, bool>> {
                {"BtnUnit_0", dicComponents2},
                {"BtnUnit_1", dicComponents2},
                {"BtnUnit_2", dicComponents2}
            };


            #region Part structure

            // Highlights a unit in battle
            HighlightAction highlightUnitAction = new HighlightAction("BtnUnit_0", string.Empty, context, true, "Unit",
                "Center", true);

            // Removes highlight
            HighlightAction unhighlightUnitAction = new HighlightAction("BtnUnit_0", string.Empty,
                context, false, "Unit");
            unhighlightUnitAction.ConnectedAction = highlightUnitAction;

            // Flow event - when the player has clicked on the footsoldier/soldier unit button
            WaitForEventAction waitForUnitClickAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                "BtnUnit_0");

            // Resetting isPlayerSpawnUnit discards any spawn reported before this click. Only a
            // later spawn event can stop a later run of playerSpawnHintAction from pausing and
            // highlighting again.
            waitForUnitClickAction.EvenAction = delegate {
                isPlayerSpawnUnit = false;
                unhighlightUnitAction.Perform();
                unpauseGameAction.Perform();
            };

            // Flow event - when the player has spawn the unit
            WaitForBattleEventAction waitForPlayerSpawnAction = new WaitForBattleEventAction(
                WaitForBattleEventAction.BattleEventType.PLAYER_UNIT_SPAWN,
                true,
                string.Empty);

            // Setting the flag is the spawn event's only effect; it does not unpause or
            // unhighlight anything.
            waitForPlayerSpawnAction.EvenAction = delegate {
                isPlayerSpawnUnit = true;
            };

            // Flow event - when battle has finished
            WaitForEventAction waitForBattleFinish = new WaitForEventAction(
                Lib.Ui.Evt.Types.BattleFinished.ToString(),
                string.Empty);

            waitForBattleFinish.EvenAction = delegate {
                isBattleFinished = true;
            };

            TAction playerSpawnHintAction = new TAction();
            playerSpawnHintAction.PerformAction = delegate {
                // Finds the live BattleSession with FindObjectOfType on every run, then reads the
                // UI model of the player whose id is session.BattleLogic.PlayerId.
                BattleSession session = UnityEngine.Object.FindObjectOfType<BattleSession>();
                IBattleUiModel battleUiModel = session.BattleLogic.GetBattleModel(session.BattleLogic.PlayerId);
                // The hint shows only when all three checks pass. Example: no spawn reported
                // (false), UnitButtons[0].Available true and the battle still running leads to a
                // pause, the BtnUnit_0 highlight and its click listener. If a spawn was recorded,
                // the button is unavailable or the battle has finished, nothing happens.
                if (!isPlayerSpawnUnit && battleUiModel.UnitButtons[0].Available) {
                    if (!isBattleFinished) {
                        pauseGameAction.Perform();

                        // Highlight the unit button in battle
                        highlightUnitAction.Perform();

                        // Wait for user interraction
                        waitForUnitClickAction.Perform();
                    }
                }
            };

            TAction spawnUnitHint = new TAction();
            spawnUnitHint.PerformAction = delegate {
                BattleSession session = UnityEngine.Object.FindObjectOfType<BattleSession>();
                // Hands playerSpawnHintAction.Perform to the session's BattleScheduler with the
                // arguments 10 and true. The delayed block in the spell click handler uses 3 and
                // false instead.
                session.BattleScheduler.Schedule(playerSpawnHintAction.Perform, 10, true);
            };

            // Explain about the spell
            TAction openWindow = new OpenWindowAction(
                RCUiConfig.Window.TutorialNarrator,
                new NarratorController.Param {
                    Emotion = NarratorController.NaratorEmotion.OOO,
                    Type = NarratorController.NaratorType.UP_LEFT,
                    Text = context.TextManager.GetText("STR_TUT_V2_SPELLa")
                },
                context);

            // Highlights the spell button in battle
            HighlightAction highlightAction = new HighlightAction("BtnUnit_3", string.Empty, context, true, null,
                "Center", true);

            // Removes highlight
            HighlightAction unhighlightAction = new HighlightAction("BtnUnit_3", string.Empty, context, false, null,
                null);
            unhighlightAction.ConnectedAction = highlightAction;
            unhighlightAction.brokenButtonHack = true;

            WaitForEventAction waitForClickSpellAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                "BtnUnit_3");

            // Runs when the spell button is clicked. It resumes the battle, clears the spell
            // highlight and the narrator, then starts the spawn hint scheduling.
            waitForClickSpellAction.EvenAction = delegate {
                unpauseGameAction.Perform();
                unhighlightAction.Perform();
                closeWinAction.Perform();

                spawnUnitHint.Perform();

                BattleSession session = UnityEngine.Object.FindObjectOfType<BattleSession>();
                // The spawn listener and the re-enable of BtnUnit_0 to BtnUnit_2 go through the
                // scheduler instead of running at once, so the unit buttons are still off right
                // after the spell click. A spawn that happens before this block runs is not
                // recorded in isPlayerSpawnUnit.
                session.BattleScheduler.Schedule(delegate {
                    waitForPlayerSpawnAction.Perform();

                    // Enable buttons
                    new OnOffComponentsAction(dicButtons2, true).Perform();
                }, 3, false);
            };


            // Flow event - when the spell button has became available
            WaitForEventAction waitForSpellReadyAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.ChangeEnabled.ToString(),
                "BtnUnit_3",
                "True");

            // Fires when BtnUnit_3 reports ChangeEnabled with "True". It pauses the battle,
            // highlights the spell, opens the narrator and arms the click listener, in that order.
            waitForSpellReadyAction.EvenAction = delegate {
                pauseGameAction.Perform();
                highlightAction.Perform();
                openWindow.Perform();
                waitForClickSpellAction.Perform();
            };


            TAction openWin2Action = new OpenWindowAction(
                RCUiConfig.Window.TutV2Hint,
                "Spell",
                context,
                true);

            WaitForEventAction waitForWindowCloseAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.WindowCloseFinisihed.ToString(),
                RCUiConfig.Window.TutV2Hint);

            // Resumes the battle and then arms the spell-ready listener, the reverse of the order
            // used by the matching handler in PartV2_EnergyUse.
            waitForWindowCloseAction.EvenAction = delegate {
                unpauseGameAction.Perform();
                waitForSpellReadyAction.Perform();
            };

            #endregion

            #region Part flow

            // Flow beginning
            part.StartActions.Add(waitForSpellReadyAction);
            // Added after the spell-ready listener, this switches off unit buttons 0 to 2 and
            // autoplay when the Part starts.
            part.StartActions.Add(new OnOffComponentsAction(dicButtons, true));
            // Arming the BattleFinished listener at the start means isBattleFinished is set
            // whenever the battle ends, whether or not the spell step was reached.
            part.StartActions.Add(waitForBattleFinish);

            #endregion

            #region Conditions for hint closing

            part.EndTriggers.Add(new Trigger {
                Name = Lib.Ui.Evt.Types.MissionWon.ToString(),
                Param = string.Empty
            });
            #endregion

            return part;
        }
    }
}
