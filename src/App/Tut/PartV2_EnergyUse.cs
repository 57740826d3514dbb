/*
 * Builds a tutorial Part that coaches the player to use the BtnUnit_2 unit button once it becomes
 * enabled during a battle. The Part starts on BattleLoaded, only for the mission whose Id matches
 * stepData.Condition1, and ends on MissionWon. Its start actions arm a listener for BtnUnit_2
 * becoming enabled and switch off BtnUnit_0, BtnUnit_1 and BtnAutoPlay. The enable event pauses
 * the battle, opens the narrator, highlights the button and arms a click listener. That click
 * undoes each of those steps and switches the two unit buttons back on.
 */
#region

using System.Collections.Generic;
using App.Db;
using App.Map;
using App.Ui;
using Lib.Ui;
using UnityEngine;

#endregion

namespace App.Tut {
    public static class PartV2_EnergyUse {
        /// <summary>
        /// Create only builds and wires actions. None of the Perform calls in it run while Create
        /// executes, because each one sits inside a delegate stored on an action.
        /// </summary>
        public static Part Create(UiContext context, string id, TutorialStep stepData) {
            Part part = new Part(id);

            // Start the tutorial guide when the mission is loaded
            part.StartTrigger = new Trigger {
                Name = Lib.Ui.Evt.Types.BattleLoaded.ToString(),
                Param = string.Empty
            };

            // Only for certain missions at certain point
            MissionCondition condition1 = new MissionCondition();
            // The Part's condition compares the mission's "Id" property with stepData.Condition1,
            // so the same builder serves whichever mission the step data names.
            condition1.PropertyConds.Add(new StringPropertyCondition {
                Name = "Id",
                StrValue = stepData.Condition1
            });
            part.Conditions.Add(condition1);


            // Pause the battle
            TAction pauseGameAction = new PauseGameAction(true, 0f);

            // Unpause the battle
            TAction unpauseGameAction = new PauseGameAction(false, 0f);

            // Close narrator window
            TAction closeWinAction = new CloseWindowAction(
                RCUiConfig.Window.TutorialNarrator,
                context);

            /// Disable battle buttons
            var dicComponents = new Dictionary<OnOffComponentsAction.ComponentType, bool> {
                {OnOffComponentsAction.ComponentType.BATTLE_BUTTON, false}
            };
            // One dicComponents instance is shared by all three entries, so changing it later
            // changes the state for every listed button at once. BtnAutoPlay is listed here but
            // not in dicButtons2, so nothing in this part switches autoplay back on.
            var dicButtons = new Dictionary<string, Dictionary<OnOffComponentsAction.ComponentType, bool>> {
                {"BtnUnit_0", dicComponents},
                {"BtnUnit_1", dicComponents},
                {"BtnAutoPlay", dicComponents}
            };

            // And re-enable them
            var dicComponents2 = new Dictionary<OnOffComponentsAction.ComponentType, bool> {
                {OnOffComponentsAction.ComponentType.BATTLE_BUTTON, true}
            };
            var dicButtons2 = new Dictionary<string, Dictionary<OnOffComponentsAction.ComponentType, bool>> {
                {"BtnUnit_0", dicComponents2},
                {"BtnUnit_1", dicComponents2}
            };


            #region Part structure

            // Explain about energy
            TAction openWin1Action = new OpenWindowAction(
                RCUiConfig.Window.TutorialNarrator,
                new NarratorController.Param {
                    Emotion = NarratorController.NaratorEmotion.NEUTRAL,
                    Type = NarratorController.NaratorType.UP_LEFT,
                    Text = context.TextManager.GetText("STR_TUT_V2_ENERGYa")
                },
                context);


            // Good job
            TAction openWin3Action = new OpenWindowAction(
                RCUiConfig.Window.TutorialNarrator,
                new NarratorController.Param {
                    Emotion = NarratorController.NaratorEmotion.HAPPY,
                    Type = NarratorController.NaratorType.UP_LEFT,
                    Text = context.TextManager.GetText("STR_TUT_V2_ENERGYc")
                },
                context);

            // Highlights a unit in battle
            HighlightAction highlightUnitAction = new HighlightAction("BtnUnit_2", string.Empty, context, true,
                "Unit", "Center", true);

            // Removes highlight
            HighlightAction unhighlightUnitAction = new HighlightAction("BtnUnit_2", string.Empty,
                context, false, "Unit");
            // Sets highlightUnitAction as the ConnectedAction of this removal. Every
            // highlight/unhighlight pair in these tutorial parts is wired this way.
            unhighlightUnitAction.ConnectedAction = highlightUnitAction;
            unhighlightUnitAction.brokenButtonHack = true;

            // Flow event - when the player has clicked on the ranged unit button
            WaitForEventAction waitForUnitClickAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                "BtnUnit_2");

            // Runs after the player clicks BtnUnit_2. The battle resumes, the highlight and the
            // narrator are removed, and BtnUnit_0 and BtnUnit_1 become usable again while
            // BtnAutoPlay stays off.
            waitForUnitClickAction.EvenAction = delegate {
                unpauseGameAction.Perform();
                unhighlightUnitAction.Perform();
                closeWinAction.Perform();

                // Enable buttons
                new OnOffComponentsAction(dicButtons2, true).Perform();
            };

            // Flow event - when the ranged unit button has became available
            WaitForEventAction waitForUnitReadyAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.ChangeEnabled.ToString(),
                "BtnUnit_2",
                "True");

            // Fires when BtnUnit_2 reports ChangeEnabled with "True". The battle is paused before
            // the happy narrator text and the highlight appear, and the click listener is armed
            // last.
            waitForUnitReadyAction.EvenAction = delegate {
                pauseGameAction.Perform();
                openWin3Action.Perform();
                highlightUnitAction.Perform();
                waitForUnitClickAction.Perform();
            };

            // New V2 hint
            TAction openWinHintAction = new OpenWindowAction(
                RCUiConfig.Window.TutV2Hint,
                "Tank",
                context,
                true);

            WaitForEventAction waitForWindowCloseAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.WindowCloseFinisihed.ToString(),
                RCUiConfig.Window.TutV2Hint);

            // When the TutV2Hint window finishes closing, this arms the BtnUnit_2 enable listener
            // first and resumes the battle second.
            waitForWindowCloseAction.EvenAction = delegate {
                waitForUnitReadyAction.Perform();
                unpauseGameAction.Perform();
            };

            #endregion


            #region Part flow

            // Flow beginning
            part.StartActions.Add (waitForUnitReadyAction);

            // Set initial button state
            part.StartActions.Add (new OnOffComponentsAction(dicButtons, true));
            #endregion

            #region Conditions for hint closing
            // MissionWon, with an empty parameter, is the only end trigger this Part gets.
            part.EndTriggers.Add(new Trigger {
                Name = Lib.Ui.Evt.Types.MissionWon.ToString(),
                Param = string.Empty,
            });
            #endregion

            return part;
        }
    }
}
