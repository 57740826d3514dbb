#region

using System.Collections.Generic;
using App.Db;
using App.Ui;
using Lib.Ui;

#endregion

namespace App.Tut {
    /// <summary>
    /// Builds the step that guides clicking BtnUnit_1 first, then pauses again to guide BtnUnit_0
    /// once it becomes enabled.
    /// </summary>
    public static class PartV2_UnitSpawn2 {
        public static Part Create(UiContext context, string id, TutorialStep stepData) {
            Part part = new Part(id);

            // Start the tutorial guide when the mission is loaded
            part.StartTrigger = new Trigger {
                Name = Lib.Ui.Evt.Types.BattleLoaded.ToString(),
                Param = string.Empty
            };

            // Only for certain missions at certain point
            MissionCondition condition1 = new MissionCondition();
            // The step runs only in the mission whose Id equals stepData.Condition1.
            condition1.PropertyConds.Add(new StringPropertyCondition {
                Name = "Id",
                StrValue = stepData.Condition1
            });
            part.Conditions.Add(condition1);


            // Pause the battle
            TAction pauseGameAction = new PauseGameAction(true);

            // Disable battle buttons
            var dicComponents = new Dictionary<OnOffComponentsAction.ComponentType, bool> {
                {OnOffComponentsAction.ComponentType.BATTLE_BUTTON, false}
            };
            // BtnUnit_1 is left out, so it is the only unit button usable at the start.
            var dicButtons = new Dictionary<string, Dictionary<OnOffComponentsAction.ComponentType, bool>> {
                {"BtnUnit_0", dicComponents},
                {"BtnAutoPlay", dicComponents}
            };

            // And re-enable them
            var dicComponents2 = new Dictionary<OnOffComponentsAction.ComponentType, bool> {
                {OnOffComponentsAction.ComponentType.BATTLE_BUTTON, true}
            };
            // Only BtnUnit_0 is enabled again. Auto-play stays off.
            var dicButtons2 = new Dictionary<string, Dictionary<OnOffComponentsAction.ComponentType, bool>> {
                {"BtnUnit_0", dicComponents2}
            };


            // Highlights a unit in battle
            HighlightAction highlightAction = new HighlightAction("BtnUnit_1", string.Empty, context, true, "Unit",
                "Center", true);

            // Removes highlight
            HighlightAction unhighlightAction = new HighlightAction("BtnUnit_1", string.Empty,
                context, false, "Unit");
            // Each unhighlight is linked to the highlight of the same button so it removes that
            // exact highlight.
            unhighlightAction.ConnectedAction = highlightAction;

            // Highlights a unit in battle
            HighlightAction highlight2Action = new HighlightAction("BtnUnit_0", string.Empty, context, true, "Unit",
                "Center", true);

            // Removes highlight
            HighlightAction unhighlight2Action = new HighlightAction("BtnUnit_0", string.Empty,
                context, false, "Unit");
            unhighlight2Action.ConnectedAction = highlight2Action;

            #region Part structure

            TAction openWin2Action = new OpenWindowAction(
                RCUiConfig.Window.TutorialNarrator,
                new NarratorController.Param {
                    Type = NarratorController.NaratorType.UP_LEFT,
                    Emotion = NarratorController.NaratorEmotion.GOOD,
                    Text = context.TextManager.GetText("STR_TUT_V2_SPAWN2b")
                },
                context);

            // Flow event - when the player has clicked on the footsoldier unit button
            WaitForEventAction waitForSecondClickAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                "BtnUnit_0");

            // Finishes the second prompt by removing the highlight, closing the hint and resuming
            // the battle.
            waitForSecondClickAction.EvenAction = delegate {
                unhighlight2Action.Perform();

                // Close narrator hint
                new CloseWindowAction(RCUiConfig.Window.TutorialNarrator, context).Perform();
                // Unpause the battle
                new PauseGameAction(false).Perform();
            };

            // Flow event - when the footsoldier unit button has become available
            WaitForEventAction waitForUnitReadyAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.ChangeEnabled.ToString(),
                "BtnUnit_0",
                "True");

            // The battle pauses the moment BtnUnit_0 becomes enabled, before the hint and
            // highlight appear.
            waitForUnitReadyAction.EvenAction = delegate {
                // Pause the battle
                new PauseGameAction(true).Perform();
                // Open new narrator hint about infantry unit
                openWin2Action.Perform();
                // Highlight the footsoldier battle unit button
                highlight2Action.Perform();
                // Wait until user clicks the button
                waitForSecondClickAction.Perform();
            };

            // Flow event - when the player has clicked on the soldier unit button
            WaitForEventAction waitForFirstClickAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                "BtnUnit_1");

            // The ready-wait is armed before BtnUnit_0 is enabled, so the enable event triggered
            // by that call is caught.
            waitForFirstClickAction.EvenAction = delegate {
                unhighlightAction.Perform();

                // Unpause the battle
                new PauseGameAction(false).Perform();

                // Wait until the footsoldier button becomes available
                waitForUnitReadyAction.Perform();

                // Enable buttons
                new OnOffComponentsAction(dicButtons2, true).Perform();
            };


            TAction openWin3Action = new OpenWindowAction(
                RCUiConfig.Window.TutV2Hint,
                "Ranged",
                context,
                true);

            // Nothing here is added to the flow, so the "Ranged" hint path does not run as
            // written.
            WaitForEventAction waitForWindowCloseAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.WindowClose.ToString(),
                RCUiConfig.Window.TutV2Hint);

            waitForWindowCloseAction.EvenAction = delegate {

                // Highlight the soldier battle unit button
                highlightAction.Perform();

                // Wait until user clicks the button
                waitForFirstClickAction.Perform();
            };

            #endregion

            #region Part flow

            // Flow beginning
            part.StartActions.Add (pauseGameAction);
            // The highlight and click wait are added right after the pause, and the buttons are
            // disabled last.
            part.StartActions.Add (highlightAction);
            part.StartActions.Add (waitForFirstClickAction);
            part.StartActions.Add(new OnOffComponentsAction(dicButtons, true));

            #endregion

            #region Conditions for hint closing

            // The step ends only on a mission win.
            part.EndTriggers.Add(new Trigger {
                Name = Lib.Ui.Evt.Types.MissionWon.ToString(),
                Param = string.Empty
            });

            #endregion

            return part;
        }
    }
}
