/*
 * Builds a battle tutorial Part that freezes the battle on load, shows a welcome narrator and then
 * walks the player to the BtnUnit_0 button. It starts on BattleLoaded for the mission in
 * stepData.Condition1. Its start actions pause the battle, open the narrator, arm a narrator-click
 * listener and a BattleFinished listener, and disable BtnAutoPlay. The narrator click highlights
 * BtnUnit_0, and clicking that button removes the highlight and resumes the battle. When the
 * battle finishes, a scheduled block shows a second narrator text, pauses again and resumes on the
 * next narrator click.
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
    public static class PartV2_UnitSpawn {
        public static Part Create(UiContext context, string id, TutorialStep stepData) {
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
            TAction pauseGameAction = new PauseGameAction(true);

            // Unpause the battle
            TAction unpauseGameAction = new PauseGameAction(false);

            // Highlights a unit in battle
            HighlightAction highlightAction = new HighlightAction("BtnUnit_0", string.Empty, context, true, "Unit",
                "Center", true);

            // Removes highlight
            HighlightAction unhighlightAction = new HighlightAction("BtnUnit_0", string.Empty,
                context, false, "Unit");
            // Pairs this removal with highlightAction through ConnectedAction, as the other parts
            // do.
            unhighlightAction.ConnectedAction = highlightAction;

            #region Part structure

            // Explain about units
            TAction openWin1Action = new OpenWindowAction(
                RCUiConfig.Window.TutorialNarrator,
                new NarratorController.Param {
                    Type = NarratorController.NaratorType.UP_LEFT,
                    Emotion = NarratorController.NaratorEmotion.NEUTRAL,
                    Text = context.TextManager.GetText("STR_TUT_V2_WELCOME"),
                    TapToContinue = true,
                    UseOkButton = true,
                    CloseWindow = true
                },
                context);

            // Explain about units
            TAction openWin3Action = new OpenWindowAction(
                RCUiConfig.Window.TutorialNarrator,
                new NarratorController.Param {
                    Type = NarratorController.NaratorType.UP_LEFT,
                    Emotion = NarratorController.NaratorEmotion.HAPPY,
                    Text = context.TextManager.GetText("STR_TUT_V2_SPAWN_CG"),
                    TapToContinue = true,
                    UseOkButton = true,
                    CloseWindow = true
                },
                context);

            // Flow event - after the 2nd narrator continue clicking
            WaitForEventAction waitForSecondClickAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                "TutorialNarrator");

            // Runs on the narrator click after the post-battle text. Its only effect is to undo
            // the pause set in the scheduled block.
            waitForSecondClickAction.EvenAction = delegate {
                unpauseGameAction.Perform();
            };

            // Flow event - when the player has clicked on the footsoldier/soldier unit button
            WaitForEventAction waitForUnitClickAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                "BtnUnit_0");

            // This is where the pause from the start actions is lifted. From battle load until the
            // player clicks BtnUnit_0, the battle stays paused through both the welcome text and
            // the highlight.
            waitForUnitClickAction.EvenAction = delegate {
                unhighlightAction.Perform();
                unpauseGameAction.Perform();
                
            };

            // Flow event - when the first narrator has been clicked away
            WaitForEventAction waitForNar1ClickAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                "TutorialNarrator");

            // Both narrator listeners in this file wait for a Click on "TutorialNarrator". This
            // one is armed at start; the second is armed only after the battle finishes.
            waitForNar1ClickAction.EvenAction = delegate {
                highlightAction.Perform();

                // Wait for user interraction
                waitForUnitClickAction.Perform();
            };


            // Flow event - when battle has finished
            WaitForEventAction waitForBattleFinish = new WaitForEventAction(
                Lib.Ui.Evt.Types.BattleFinished.ToString(),
                string.Empty);

            waitForBattleFinish.EvenAction = delegate {
                BattleSession session = UnityEngine.Object.FindObjectOfType<BattleSession>();
                // Defers the post-battle text through the session's BattleScheduler with the
                // arguments 1.5f and false. Inside the block the window opens before the pause,
                // and the click listener is armed last.
                session.BattleScheduler.Schedule(delegate {
                    // Explain about units
                    openWin3Action.Perform();

                    // Pause game - wait until I click not to display unit on battlefield
                    pauseGameAction.Perform();

                    // Wait until u click away
                    waitForSecondClickAction.Perform();
                }, 1.5f, false);
            };

            #endregion

            #region Disable a battle speed

            // Only BtnAutoPlay is switched off in this file, and there is no re-enable map, so
            // autoplay stays off for the whole part. The unit buttons are never disabled here.
            var dicComponents = new Dictionary<OnOffComponentsAction.ComponentType, bool> {
                {OnOffComponentsAction.ComponentType.BATTLE_BUTTON, false}
            };
            var dicButtons = new Dictionary<string, Dictionary<OnOffComponentsAction.ComponentType, bool>> {
                {"BtnAutoPlay", dicComponents}
            };

            #endregion

            #region Part flow

            // Flow beginning
            part.StartActions.Add (pauseGameAction);
            part.StartActions.Add(openWin1Action);
            part.StartActions.Add(waitForNar1ClickAction);
            // Armed at start, so the post-battle narrator is scheduled whenever the battle
            // finishes, independent of whether BtnUnit_0 was clicked.
            part.StartActions.Add(waitForBattleFinish);
            part.StartActions.Add(new OnOffComponentsAction(dicButtons, true));

            #endregion

            #region Conditions for hint closing

            // MissionWon, with an empty parameter, is the only end trigger.
            part.EndTriggers.Add(new Trigger {
                Name = Lib.Ui.Evt.Types.MissionWon.ToString(),
                Param = string.Empty
            });

            #endregion

            return part;
        }
    }
}
