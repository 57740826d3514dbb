/*
 * Builds the tutorial step that, once a battle loads for the mission whose Id matches
 * stepData.Condition1, pauses and shows a welcome narrator popup, then after the first enemy unit
 * spawns pauses again and has the player tap the first unit button. The actions form a chain: each
 * wait action's EvenAction performs the next group of actions. So only the start actions are
 * registered on the Part, and everything after them runs from those callbacks. The step ends when
 * the mission is won.
 */
using App.Ui;
using Lib.Ui;
using Evt = Lib.Ui.Evt;
using System.Collections.Generic;
using App.Vis;
using UnityEngine;
using App.Db;
using App.Battle;

namespace App.Tut
{
    public static class PartV2_UnitSpawnPractice
    {
        public static Part Create(UiContext context, string id, TutorialStep stepData)
        {
            var actionPart = new Part(id);
            actionPart.StartTrigger = new Trigger { Name = Evt.Types.BattleLoaded.ToString(), Param = string.Empty };

            MissionCondition missionCondition = new MissionCondition();
            missionCondition.PropertyConds.Add(new StringPropertyCondition { Name = "Id", StrValue = stepData.Condition1 });
            actionPart.Conditions.Add(missionCondition);

            // Two separate pause actions, one pausing and one resuming, are reused by several of
            // the callbacks below.
            var pauseGameAction = new PauseGameAction(true);
            var unpauseGameAction = new PauseGameAction(false);

            var warehouseCloseAction = new OpenWindowAction("TutorialNarrator", new NarratorController.Param
            {
                Type = NarratorController.NaratorType.UP_LEFT,
                Emotion = NarratorController.NaratorEmotion.NEUTRAL,
                Text = context.TextManager.GetText("STR_TUT_V2_WELCOME"),
                TapToContinue = true,
                UseOkButton = true,
                CloseWindow = true
            }, context);

            var openWinAction = new OpenWindowAction("TutorialNarrator", new NarratorController.Param
            {
                Type = NarratorController.NaratorType.UP_LEFT,
                Emotion = NarratorController.NaratorEmotion.FEAR,
                Text = context.TextManager.GetText("STR_TUT_V2_SPAWN_PRACTICE")
            }, context);

            // Maps BATTLE_BUTTON to false. This one dictionary instance is shared by both entries
            // of the next map, so changing it changes the setting for both buttons.
            var battleButtonLocking = new Dictionary<OnOffComponentsAction.ComponentType, bool> {
                {
                    OnOffComponentsAction.ComponentType.BATTLE_BUTTON, false
                }
            };

            var tempLockedObjectsForDisappear = new Dictionary<string, Dictionary<OnOffComponentsAction.ComponentType, bool>>
            {
                { "BtnUnit_0", battleButtonLocking },
                { "BtnAutoPlay", battleButtonLocking },
            };
                       

            // This action is added last among the start actions, after the welcome popup is opened
            // and the wait for its tap is armed.
            var tempLockForDissApear = new OnOffComponentsAction(tempLockedObjectsForDisappear, true);

            // A second setting, BATTLE_BUTTON true, used only for BtnUnit_0. It is applied when
            // the enemy spawn is handled. BtnAutoPlay keeps the first setting.
            var battleButtonLocked = new Dictionary<OnOffComponentsAction.ComponentType, bool> {
                {
                    OnOffComponentsAction.ComponentType.BATTLE_BUTTON, true
                }
            };

            var tempLockedForAppear = new Dictionary<string, Dictionary<OnOffComponentsAction.ComponentType, bool> > {
                { "BtnUnit_0", battleButtonLocked }
            };

            var unitButtonHighlight = new HighlightAction("BtnUnit_0", string.Empty, context, true, "Unit", "Center", true, false, false, false, true);
            var unitButtonUnhighlight = new HighlightAction("BtnUnit_0", string.Empty, context, false, "Unit", null, true, false, false, false, true);
            // Pairs the unhighlight with the highlight it undoes.
            unitButtonUnhighlight.ConnectedAction = unitButtonHighlight;

            var waitForUnitClickAction = new WaitForEventAction(Evt.Types.Click.ToString(), "BtnUnit_0");
            // Runs when BtnUnit_0 is tapped: it closes the narrator popup, removes the highlight
            // and resumes the game, which finishes the guided part of the step.
            waitForUnitClickAction.EvenAction = () =>
            {
                new CloseWindowAction("TutorialNarrator", context, false).Perform();
                unitButtonUnhighlight.Perform();
                unpauseGameAction.Perform();
            };

            var waitForEnemySpawnAction = new WaitForBattleEventAction(WaitForBattleEventAction.BattleEventType.ENEMY_UNIT_SPAWN, false, string.Empty);
            waitForEnemySpawnAction.EvenAction = () =>
            {
                var battleSession = GameObject.FindObjectOfType<BattleSession>();

                // The follow-up is queued on the battle scheduler with argument 1 instead of
                // running inside the spawn callback. Then the lock, pause, popup and highlight are
                // applied together, and the click wait is armed last, after the highlight.
                battleSession.BattleScheduler.Schedule(() =>
                {
                    var tempLock2 = new OnOffComponentsAction(tempLockedForAppear, true);
                    tempLock2.Perform();

                    pauseGameAction.Perform();
                    openWinAction.Perform();

                    unitButtonHighlight.Perform();
                    waitForUnitClickAction.Perform();
                }, 1);


            };

            var waitForNarratorClickAction = new WaitForEventAction(Evt.Types.Click.ToString(), "TutorialNarrator");
            // Runs when the welcome popup is tapped. It resumes play and only then starts
            // listening for the enemy spawn, so the second prompt is never set up before the
            // welcome is dismissed.
            waitForNarratorClickAction.EvenAction = () =>
            {                
                unpauseGameAction.Perform();
                waitForEnemySpawnAction.Perform();
            };


            // Start actions are added in this order: open the welcome popup, pause, wait for its
            // tap, then apply the first button setting.
            actionPart.StartActions.Add(warehouseCloseAction);
            actionPart.StartActions.Add(pauseGameAction);
            actionPart.StartActions.Add(waitForNarratorClickAction);

            actionPart.StartActions.Add(tempLockForDissApear);

            actionPart.EndTriggers.Add(new Trigger { Name = Evt.Types.MissionWon.ToString(), Param = string.Empty });
            return actionPart;
        }
    }
}
