/*
 * Scripts one tutorial battle around three unit buttons, starting when the battle loads for the
 * mission named by stepData.Condition1. At start it turns the buttons off, presets their charge,
 * the player's energy and one unit's range, blocks zoom, pauses and opens the episode intro
 * window. Closing that window re-enables the buttons, prompts a tap on BtnUnit_0 and waits for
 * BtnUnit_1 and BtnUnit_2 to become enabled, each then pausing and prompting. After BtnUnit_2 is
 * tapped, a delayed safeguard replays the prompts if no player unit spawned. Shared state lives in
 * captured locals that the first start action fills in for later callbacks.
 */
using Lib.Ui;
using Evt = Lib.Ui.Evt;
using System.Collections.Generic;
using System;
using App.Vis;
using UnityEngine;
using App.Db;
using App.Ui;
using App.Battle;
using App.Battle.Components;

namespace App.Tut
{
    public static class PartV3_OneMission
    {
        static Action safeGuardCallback;

        public static Part Create(UiContext context, string id, TutorialStep stepData)
        {
            var actionPart = new Part(id);
            actionPart.StartTrigger = new Trigger { Name = Evt.Types.BattleLoaded.ToString(), Param = string.Empty };

            MissionCondition missionCondition = new MissionCondition();
            missionCondition.PropertyConds.Add(new StringPropertyCondition { Name = "Id", StrValue = stepData.Condition1 });
            actionPart.Conditions.Add(missionCondition);

            var pauseGameAction = new PauseGameAction(true);
            var unpauseGameAction = new PauseGameAction(false);

            // Filled in by startGlowAction. Until it runs they are null, so the delayed safeguard
            // checks that read the button models rely on it having run first.
            BattleSession session = null;
            IBattleUiButtonModel angelaBtnModel = null;
            IBattleUiButtonModel grandpaBtnModel = null;
            IBattleUiButtonModel peasantBtnModel = null;

            // Set to true by the player-spawn wait, then read and cleared by safeGuardAction. For
            // example, if a spawn arrives within 12 frame-time units after the BtnUnit_2 tap, the
            // check skips the prompt and resets the flag to false.
            var safeGuardUnitSpawn = false;
            var waitForUnitSpawn = new WaitForBattleEventAction(WaitForBattleEventAction.BattleEventType.PLAYER_UNIT_SPAWN, true, string.Empty);
            waitForUnitSpawn.EvenAction = () =>
            {
                safeGuardUnitSpawn = true;
            };

            #region Game safeguard unhighlights

            // Created empty up front so the click and ready callbacks below can refer to them.
            // Their PerformAction bodies are assigned inside startGlowAction once the session and
            // button controllers exist; performing one earlier does nothing.
            var peasantGlowAction = new TAction();
            var peasantUnGlowAction = new TAction();
            var highlightPeasantAction = new HighlightAction("BtnUnit_2", string.Empty, context, true, null, "Center", true, true, true, false, false);
            var unhighlightPeasantAction = new HighlightAction("BtnUnit_2", string.Empty, context, false, null, null, true, true, true, false, false);
            // Each unhighlight is paired with its highlight through ConnectedAction, the same way
            // for all three buttons.
            unhighlightPeasantAction.ConnectedAction = highlightPeasantAction;

            var grandpaGlowAction = new TAction();
            var grandpaUnGlowAction = new TAction();
            var highlightGrandpaAction = new HighlightAction("BtnUnit_1", string.Empty, context, true, null, "Center", true, true, true, false, false);
            var unhighlightGrandpaAction = new HighlightAction("BtnUnit_1", string.Empty, context, false, null, null, true, true, true, false, false);
            unhighlightGrandpaAction.ConnectedAction = highlightGrandpaAction;

            var angelaGlowAction = new TAction();
            var angelaUnGlowAction = new TAction();
            var highlightAngelaAction = new HighlightAction("BtnUnit_0", string.Empty, context, true, null, "Center", true, true, true, false, false);
            var unhighlightAngelaAction = new HighlightAction("BtnUnit_0", string.Empty, context, false, null, null, true, true, true, false, false);
            unhighlightAngelaAction.ConnectedAction = highlightAngelaAction;

            // Given bodies in startGlowAction. They are performed only from the normal click
            // handlers, never from the safeguard ones.
            var grandpaCooldown = new TAction();
            var angelaCooldown = new TAction();

            // Last link of the safeguard chain. It restores the button and resumes play without
            // the charge reset that the normal BtnUnit_0 handler applies.
            var waitForSafeGuardAngelaClickAction = new WaitForEventAction(Evt.Types.Click.ToString(), "BtnUnit_0");
            waitForSafeGuardAngelaClickAction.EvenAction = () =>
            {
                unhighlightAngelaAction.Perform();
                angelaUnGlowAction.Perform();
                unpauseGameAction.Perform();                               
            };

            var waitForSafeGuardGrandpaClickAction = new WaitForEventAction(Evt.Types.Click.ToString(), "BtnUnit_1");
            waitForSafeGuardGrandpaClickAction.EvenAction = () =>
            {
                unhighlightGrandpaAction.Perform();
                grandpaUnGlowAction.Perform();
                unpauseGameAction.Perform();

                // Checked once, 2 units of SystemTime.UtcFrameTime after resuming, so play runs
                // briefly before the next prompt. If angelaBtnModel is not Available, the chain
                // stops here and the game stays unpaused.
                Root.Instance.Scheduler.Add((time) =>
                {
                    if (angelaBtnModel.Available)
                    {
                        pauseGameAction.Perform();

                        highlightAngelaAction.Perform();
                        angelaGlowAction.Perform();
                        waitForSafeGuardAngelaClickAction.Perform();
                    }
                }).At(SystemTime.UtcFrameTime + 2).Once();
            };

            var waitForSafeGuardPeasantClickAction = new WaitForEventAction(Evt.Types.Click.ToString(), "BtnUnit_2");
            waitForSafeGuardPeasantClickAction.EvenAction = () =>
            {
                unhighlightPeasantAction.Perform();
                peasantUnGlowAction.Perform();
                unpauseGameAction.Perform();

                // Same delayed check one step earlier in the chain. For example, tapping BtnUnit_2
                // at frame time t resumes play, and at t + 2 it prompts BtnUnit_1 only if
                // grandpaBtnModel is Available.
                Root.Instance.Scheduler.Add((time) =>
                {
                    if (grandpaBtnModel.Available)
                    {
                        pauseGameAction.Perform();

                        highlightGrandpaAction.Perform();
                        grandpaGlowAction.Perform();
                        waitForSafeGuardGrandpaClickAction.Perform();
                    }
                }).At(SystemTime.UtcFrameTime + 2).Once();
            };



            var safeGuardAction = new TAction();
            // Runs 12 frame-time units after the normal BtnUnit_2 tap. If no player unit spawned
            // in that window, it pauses and starts the safeguard chain for BtnUnit_2, then
            // BtnUnit_1, then BtnUnit_0. Either way the flag is cleared.
            safeGuardAction.PerformAction = () =>
            {
                if (!safeGuardUnitSpawn)
                {
                    pauseGameAction.Perform();

                    highlightPeasantAction.Perform();
                    peasantGlowAction.Perform();
                    waitForSafeGuardPeasantClickAction.Perform();                    
                }

                safeGuardUnitSpawn = false;
            };

            #endregion

            #region Unit button highlights

            var waitForAngelaClickAction = new WaitForEventAction(Evt.Types.Click.ToString(), "BtnUnit_0");
            // Normal first prompt handler: it removes the highlight and glow, resets the button's
            // charge to a remaining time of 23000 through angelaCooldown, then resumes play.
            waitForAngelaClickAction.EvenAction = () =>
            {
                unhighlightAngelaAction.Perform();
                angelaUnGlowAction.Perform();
                angelaCooldown.Perform();
                unpauseGameAction.Perform();
               
            };

            var waitForPeasantClickAction = new WaitForEventAction(Evt.Types.Click.ToString(), "BtnUnit_2");
            // Besides resuming play, this starts listening for a player unit spawn and then
            // schedules the single safeguard check. The spawn wait is armed first, so a spawn
            // before the check sets the flag.
            waitForPeasantClickAction.EvenAction = () =>
            {
                unhighlightPeasantAction.Perform();
                peasantUnGlowAction.Perform();
                unpauseGameAction.Perform();

                waitForUnitSpawn.Perform();

                Root.Instance.Scheduler.Add((time) =>
                {
                    safeGuardAction.Perform();
                }).At(SystemTime.UtcFrameTime + 12).Once();
            };

            // Fires when BtnUnit_2 reports ChangeEnabled with "True". It pauses, highlights and
            // glows the button, then waits for the tap.
            var waitForPeasantReadyAction = new WaitForEventAction(Evt.Types.ChangeEnabled.ToString(), "BtnUnit_2", "True");
            waitForPeasantReadyAction.EvenAction = () =>
            {
                pauseGameAction.Perform();

                highlightPeasantAction.Perform();

                peasantGlowAction.Perform();

                waitForPeasantClickAction.Perform();
            };

            var waitForGrandpaClickAction = new WaitForEventAction(Evt.Types.Click.ToString(), "BtnUnit_1");
            // Unlike the safeguard handler, this resets the charge to a remaining time of 16000
            // before resuming.
            waitForGrandpaClickAction.EvenAction = () =>
            {
                unhighlightGrandpaAction.Perform();
                grandpaUnGlowAction.Perform();
                grandpaCooldown.Perform();
                unpauseGameAction.Perform();
               
            };

            var waitForGrandpaReadyAction = new WaitForEventAction(Evt.Types.ChangeEnabled.ToString(), "BtnUnit_1", "True");
            waitForGrandpaReadyAction.EvenAction = () =>
            {
                pauseGameAction.Perform();

                highlightGrandpaAction.Perform();

                grandpaGlowAction.Perform();
                
                waitForGrandpaClickAction.Perform();

            };

            #endregion

            // Handles of the repeating bump animations, kept so the matching unglow action can
            // remove them from the scheduler. Each glow overwrites its button's handle.
            IScheduledAction peasantBump = null;
            IScheduledAction angelaBump = null;
            IScheduledAction grandpaBump = null;

            // Kept outside the start action so the intro window close handler can re-enable this
            // same EnableAllButtons instance.
            EnableAllButtons startEnableAllBtnAction = null;
            TAction startGlowAction = new TAction();
            startGlowAction.PerformAction = () =>
            {
                // Buttons are turned off here and turned back on through this same instance when
                // the intro window closes.
                startEnableAllBtnAction = new EnableAllButtons(false);
                startEnableAllBtnAction.Perform();

                // One glow prefab is loaded and shared by all three glow actions, each of which
                // instantiates its own copy.
                GameObject cardGlow = context.ResourceManager.LoadPrefab("Prefabs/Ui/Tut/TutorialBattleCardGlow");
                session = GameObject.FindObjectOfType<BattleSession>();
                TutorialAccess tutAcces = session.BattleLogic.TutorialAccess;

                // Button models are taken by index from the battle UI model. The safeguard checks
                // later read Available on them.
                angelaBtnModel = session.BattleVisual.UiGame.Params.BattleUiModel.UnitButtons[0];
                grandpaBtnModel = session.BattleVisual.UiGame.Params.BattleUiModel.UnitButtons[1];
                peasantBtnModel = session.BattleVisual.UiGame.Params.BattleUiModel.UnitButtons[2];

                // Presets the opening state: charge 1 on button 0, remaining times of 9000 and
                // 20200 on buttons 1 and 2, and 6 energy for the player. Button 1 starts with less
                // remaining time than button 2.
                tutAcces.SetCharge(angelaBtnModel, 1);
                tutAcces.SetChargeByRemainingTime(grandpaBtnModel, 9000);
                tutAcces.SetChargeByRemainingTime(peasantBtnModel, 20200);

                tutAcces.SetEnergy(session.BattleLogic.PlayerId, 6);

                #region Peasant glow
                GameObject peasantGlow = null;
                BattleButtonController peasantCntr = session.BattleVisual.UiGame.GetButtonCntr(peasantBtnModel);
                peasantGlowAction.PerformAction = () =>
                {
                    // The glow object is created on first use and reused afterwards. SetParent
                    // keeps world scale, so the prefab's local scale is saved and restored.
                    // SetAsFirstSibling puts the glow before the button's other children, and
                    // zeroing both offsets puts the rect's edges on its anchors.
                    if (peasantGlow == null)
                    {
                        peasantGlow = context.ResourceManager.Instantiate(cardGlow, true);
                        Vector3 realScale = peasantGlow.transform.localScale;
                        peasantGlow.transform.SetParent(peasantCntr.View.Button.transform);
                        peasantGlow.transform.SetAsFirstSibling();
                        peasantGlow.transform.localScale = realScale;

                        var peasantGlowTransform = peasantGlow.transform as RectTransform;
                        peasantGlowTransform.offsetMax = Vector2.zero;
                        peasantGlowTransform.offsetMin = Vector2.zero;
                    }

                    peasantGlow.SetActive(true);
                    var animator = peasantCntr.View.Button.GetComponent<Animator>();
                    // Schedules the Bump animator trigger at frame time + 3 with Repeat(3), and
                    // stores the handle so it can be removed later.
                    peasantBump = Root.Instance.Scheduler.Add((time) =>
                    {
                        animator.SetTrigger("Bump");
                    }).At(SystemTime.UtcFrameTime + 3).Repeat(3);
                };
                // Must follow peasantGlowAction, because it hides the object that action created
                // and cancels that action's bump schedule.
                peasantUnGlowAction.PerformAction = () =>
                {
                    peasantGlow.SetActive(false);
                    Root.Instance.Scheduler.Remove(peasantBump);
                };
                #endregion

                #region Grandpa glow
                GameObject grandpaGlow = null;
                BattleButtonController grandpaCntr = session.BattleVisual.UiGame.GetButtonCntr(grandpaBtnModel);
                // Same lazy create, fit and bump steps as the peasant glow, applied to the
                // BtnUnit_1 controller's button.
                grandpaGlowAction.PerformAction = () =>
                {
                    if (grandpaGlow == null)
                    {
                        grandpaGlow = context.ResourceManager.Instantiate(cardGlow, true);
                        Vector3 realScale = grandpaGlow.transform.localScale;
                        grandpaGlow.transform.SetParent(grandpaCntr.View.Button.transform);
                        grandpaGlow.transform.SetAsFirstSibling();
                        grandpaGlow.transform.localScale = realScale;

                        var grandpaGlowTransform = grandpaGlow.transform as RectTransform;
                        grandpaGlowTransform.offsetMax = Vector2.zero;
                        grandpaGlowTransform.offsetMin = Vector2.zero;
                    }

                    grandpaGlow.SetActive(true);
                    var animator = grandpaCntr.View.Button.GetComponent<Animator>();
                    grandpaBump = Root.Instance.Scheduler.Add((time) =>
                    {
                        animator.SetTrigger("Bump");
                    }).At(SystemTime.UtcFrameTime + 3).Repeat(3);
                };
                grandpaUnGlowAction.PerformAction = () =>
                {
                    grandpaGlow.SetActive(false);
                    Root.Instance.Scheduler.Remove(grandpaBump);
                };
                // Performed only by the normal BtnUnit_1 click handler.
                grandpaCooldown.PerformAction = () =>
                {
                    tutAcces.SetChargeByRemainingTime(grandpaBtnModel, 16000);
                };
                #endregion


                #region Angela glow
                GameObject angelaGlow = null;
                BattleButtonController angelaCntr = session.BattleVisual.UiGame.GetButtonCntr(angelaBtnModel);
                // Same create, fit and bump steps again, on the controller for angelaBtnModel.
                angelaGlowAction.PerformAction = () =>
                {
                    if (angelaGlow == null)
                    {
                        angelaGlow = context.ResourceManager.Instantiate(cardGlow, true);
                        Vector3 realScale = angelaGlow.transform.localScale;
                        angelaGlow.transform.SetParent(angelaCntr.View.Button.transform);
                        angelaGlow.transform.SetAsFirstSibling();
                        angelaGlow.transform.localScale = realScale;

                        var angelaGlowTransform = angelaGlow.transform as RectTransform;
                        angelaGlowTransform.offsetMax = Vector2.zero;
                        angelaGlowTransform.offsetMin = Vector2.zero;
                    }

                    angelaGlow.SetActive(true);
                    var animator = angelaCntr.View.Button.GetComponent<Animator>();
                    angelaBump = Root.Instance.Scheduler.Add((time) =>
                    {
                        animator.SetTrigger("Bump");
                    }).At(SystemTime.UtcFrameTime + 3).Repeat(3);
                };
                angelaUnGlowAction.PerformAction = () =>
                {
                    angelaGlow.SetActive(false);
                    Root.Instance.Scheduler.Remove(angelaBump);
                };
                angelaCooldown.PerformAction = () =>
                {
                    tutAcces.SetChargeByRemainingTime(angelaBtnModel, 23000);
                };
                #endregion

                // Sets the range of the unit behind angelaBtnModel's neighbour, grandpaBtnModel,
                // to 5 through the tutorial access.
                UnitStats grandpaStats = tutAcces.GetUnitStatsOfEntity(grandpaCntr.Params.BattleButton.Entity);
                grandpaStats.Range = 5;
            };

            TAction blockZoomAction = new TAction();
            // Looks up the session itself, so it does not depend on startGlowAction having stored
            // it.
            blockZoomAction.PerformAction = () =>
            {
                var battleSession = GameObject.FindObjectOfType<BattleSession>();
                battleSession.BattleVisual.Context.BattleEnv.SetCanZoom(false);
            };

            // Opens EpisodeIntroWindow with the Episode01 parameter. Its close event drives the
            // rest of the step.
            var warehouseCloseAction = new OpenWindowAction("EpisodeIntroWindow", "Episode01", context);
            var waitForWarehouseCloseAction = new WaitForEventAction(Evt.Types.WindowClose.ToString(), "EpisodeIntroWindow");
            // Reuses the EnableAllButtons instance from startGlowAction with SetEnabled(true), so
            // startGlowAction must have run first. It then prompts BtnUnit_0 and arms the ready
            // waits for BtnUnit_1 and BtnUnit_2, which fire as those buttons become enabled.
            waitForWarehouseCloseAction.EvenAction = () =>
            {
                startEnableAllBtnAction.SetEnabled(true);
                startEnableAllBtnAction.Perform();

                highlightAngelaAction.Perform();
                angelaGlowAction.Perform();
                waitForAngelaClickAction.Perform();

                waitForGrandpaReadyAction.Perform();

                waitForPeasantReadyAction.Perform();
            };

            // Added in this order: shared state is set up, zoom is blocked, the game pauses, then
            // the intro window opens and its close is awaited.
            actionPart.StartActions.Add(startGlowAction);
            actionPart.StartActions.Add(blockZoomAction);

            actionPart.StartActions.Add(pauseGameAction);


            actionPart.StartActions.Add(warehouseCloseAction);
            actionPart.StartActions.Add(waitForWarehouseCloseAction);

            actionPart.EndTriggers.Add(new Trigger { Name = Evt.Types.MissionWon.ToString(), Param = string.Empty });
            return actionPart;
        }
    }
}
