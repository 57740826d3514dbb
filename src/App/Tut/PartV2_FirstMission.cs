#region

using App.Db;
using App.Map;
using App.Ui;
using Lib.Ui;
using UnityEngine;

#endregion

namespace App.Tut {
    /// <summary>
    /// Builds the map step that leads the player to mission ep01_main01 and ends when the fight
    /// button is clicked.
    /// </summary>
    public class PartV2_FirstMission {
        public static Part Create(UiContext context, string id, TutorialStep stepData) {
            Part part = new Part(id);

            // In the "choose_name" experiment the step starts as soon as the Map scene loads.
            // Otherwise it waits until the window named by stepData.Trigger has finished closing.
            if (Root.Instance.Experimentation.Passes("choose_name")) {
            // Start the tutorial guide when the scene is loaded
                part.StartTrigger = new Trigger {
                    Name = Lib.Ui.Evt.Types.SceneLoaded.ToString(),
                    Param = "Map"
                };
            } else {
            
            // Start the tutorial guide when the user has chosen player name/requested skipping of the tutorial
                part.StartTrigger = new Trigger {
                    Name = Lib.Ui.Evt.Types.WindowCloseFinisihed.ToString(),
                    Param = stepData.Trigger
                };
            }
            // The onboarding's name window closes onto the map with no window open; one opened
            // over another window (the profile's) starts nothing.
            part.Conditions.Add(new NoWindowOpenedCondition());

            #region Part structure

            // Open narrator window with initial step text
            NarratorController.Param param = new NarratorController.Param {
                Type = NarratorController.NaratorType.UP_RIGHT,
                Emotion = NarratorController.NaratorEmotion.HAPPY,
                Text = context.TextManager.GetText("STR_TUTORIAL_MAP_MAY")
            };

            // In the experiment the narrator needs a tap or OK, and that click opens the battle
            // intro directly instead of the map highlight path.
            if (Root.Instance.Experimentation.Passes("choose_name")) {
                param.UseOkButton = true;
                param.TapToContinue = true;
            }

            TAction openWin1Action = new OpenWindowAction(
                RCUiConfig.Window.TutorialNarrator,
                param,
                context);


            // Highlighting the first mission button
            HighlightAction highlightMission1Action = new HighlightAction("Slot1", string.Empty, context, true, "Episodes/Episode1", null, false, false, true);
            // Both mirror flags are set so the pointer faces the mission slot from the other side.
            highlightMission1Action.pointerMirroredY = true;
            highlightMission1Action.pointerMirroredZ = true;

            // This action is not fired immidiately
            HighlightAction unhighlightMission1Action = new HighlightAction("Slot1", string.Empty, context, false, "Episodes/Episode1", null, false, false, true);
            // Not added to the start actions. It runs only from the mission-button click handler.
            unhighlightMission1Action.ConnectedAction = highlightMission1Action;


            // Highlighting the fight button
            HighlightAction highlightFightAction = new HighlightAction("BattleButton", string.Empty, context, true, null, null, true, true, true, false, false);
            highlightFightAction.pointerMirroredY = true;

            // This action is not fired immidiately
            HighlightAction unhighlightFightAction = new HighlightAction("BattleButton", string.Empty, context, false, null, null, true, true, true, false, false);
            unhighlightFightAction.ConnectedAction = highlightFightAction;


            // Scrolls map to the first mission
            TAction scrollToMissionAction = new TAction();
            // Looks up the scene object named "Map" at perform time, so that object must already
            // exist when the step starts.
            scrollToMissionAction.PerformAction = delegate {
                Map.Map g = UnityEngine.GameObject.Find("Map").GetComponent<Map.Map>();
                g.CenterMapToMission("ep01_main01");
            };


            // Opens the battle intro
            TAction openVersusAction = new TAction();
            openVersusAction.PerformAction = delegate {
                // The selected mission is pushed before the versus window opens, so the window
                // reads ep01_main01 as it loads.
                Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.SelectedMission, context.User.Data.Missions["ep01_main01"]);
                Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.VersusWindow);

                // Disable the mission selection panel
                new EnableAllButtons(false).Perform();
            };

            // Flow event - when the narrator window has been clicked
            WaitForEventAction waitForNarClickAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                RCUiConfig.Window.TutorialNarrator);

            waitForNarClickAction.EvenAction = delegate {
                // Close the tutorial narrator window
                new CloseWindowAction(RCUiConfig.Window.TutorialNarrator, context, true)
                    .Perform();

                // Open battle intro
                openVersusAction.Perform();
            };

            // Both fields stay null until the prebattle animation finishes. The end action
            // dereferences them, so ending the step earlier would throw.
            GameObject buttonGlow = null;
            GameObject electricity = null;

            // Flow event - when the battle intro window has been opened
            WaitForEventAction waitForPrebattleAnimAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.WindowOpenFinished.ToString(),
                RCUiConfig.Window.PrebattleAnimFinished);

            // Adding a Canvas with overrideSorting draws the electricity container and the glow
            // above the surrounding UI.
            waitForPrebattleAnimAction.EvenAction = delegate {
                // Add window button glow to the fight button
                buttonGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialVsButtonGlow");
                electricity = GameObject.Find("ElectricityContainer");
                var canvas = electricity.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                // The local scale is kept and restored because reparenting changes it.
                var scale = buttonGlow.transform.localScale;
                // First sibling places the glow behind the other electricity children.
                buttonGlow.transform.SetParent(electricity.transform);
                buttonGlow.transform.SetAsFirstSibling();
                buttonGlow.transform.localScale = scale;
                buttonGlow.transform.position = Vector3.zero;

                // Highlight the battle button
                highlightFightAction.Perform();
            };

            // Flow event - when the user has clicked the first mission button
            WaitForEventAction waitForMissionButtonAction = new WaitForEventAction(
                Lib.Ui.Evt.Types.Click.ToString(),
                "ep01_main01");

            // Only the non-experiment path reaches this. It closes the narrator and removes the
            // slot highlight once the mission button is clicked.
            waitForMissionButtonAction.EvenAction = delegate {
                new CloseWindowAction(RCUiConfig.Window.TutorialNarrator, context, true)
                    .Perform();
                unhighlightMission1Action.Perform();
            };

            // Flow beginning
            part.StartActions.Add(openWin1Action);
            // The map is scrolled right after the narrator opens, so the highlighted slot is on
            // screen.
            part.StartActions.Add(scrollToMissionAction);
            // Armed in both paths, because each one ends by opening the versus window.
            part.StartActions.Add(waitForPrebattleAnimAction);

            // The experiment path skips clicking the map slot. A narrator click opens the battle
            // intro itself.
            if (Root.Instance.Experimentation.Passes("choose_name")) {
                part.StartActions.Add(waitForNarClickAction);
            } else {
                part.StartActions.Add(highlightMission1Action);
                part.StartActions.Add(waitForMissionButtonAction);
            }

            // When the mission is ended
            TAction endMissionAction = new TAction();
            // Undoes the prebattle-animation setup. The Canvas is destroyed so the electricity
            // container goes back to normal sorting.
            endMissionAction.PerformAction = delegate {
                buttonGlow.SetActive(false);
                Object.Destroy(electricity.GetComponent<Canvas>());
                unhighlightFightAction.Perform();
            };

            // The step ends when the player starts the battle with the highlighted button.
            part.EndTriggers.Add(new Trigger {
                Name = Lib.Ui.Evt.Types.Click.ToString(),
                Param = "BattleButton"
            });

            part.EndActions.Add(endMissionAction);

            #endregion

            return part;
        }
    }
}
