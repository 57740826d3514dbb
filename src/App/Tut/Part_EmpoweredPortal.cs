/*
 * Builds the empowered-portal tutorial part, which starts on the scene load named by
 * stepData.Trigger. It requires the mission in Condition1 to be finished and every league 2 quest
 * to be done. Once a MapPortalUnlocked event arrives, three narrator messages play in sequence
 * inside one "TutorialNarratorDown" window. The part ends when that window is clicked.
 */
using UnityEngine;
using System;

using Lib.Ui;
using Lib.Ui.Evt;

using Lib.Res;
using App.Db;
using App.Ui;

namespace App.Tut
{	
	public class Part_EmpoweredPortal
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			Part part = new Part(id);

			part.StartTriggers.Add(new Trigger() {
				Name = Lib.Ui.Evt.Types.SceneLoaded.ToString(),
				Param = stepData.Trigger,
			});

			var mission = new FinishedMissionCondition(context.User, stepData.Condition1);
			part.Conditions.Add(mission);

			var condition = new PortalEmpoweredCondition(2);
			part.Conditions.Add(condition);
						
			// Shared by all three closures. It is assigned only when narratorWindow3 opens the
			// window, so narratorWindow2 and narratorWindow must run after it; the OK-button chain
			// guarantees this.
			NarratorController narratorController = null;

			var narratorWindow = new TAction();
			narratorWindow.PerformAction = () => {
				NarratorController.Param narratorParams = new NarratorController.Param();
				narratorParams.Type = NarratorController.NaratorType.DOWN_RIGHT;
				narratorParams.Emotion = NarratorController.NaratorEmotion.HAPPY;
				narratorParams.Text = context.TextManager.GetText("STR_TUT_V4_ARENAd");
				narratorParams.UseOkButton = true;
				narratorParams.TapToContinue = true;
				// Last message in the chain, so only this one closes the window.
				narratorParams.CloseWindow = true;

				// Reuses the already open window by re-initialising its controller instead of
				// opening a new window.
				narratorController.Init(narratorParams);
			};

			var narratorWindow2 = new TAction();
			narratorWindow2.PerformAction = () => {
				NarratorController.Param narratorParams = new NarratorController.Param();
				narratorParams.Type = NarratorController.NaratorType.DOWN_RIGHT;
				narratorParams.Emotion = NarratorController.NaratorEmotion.GOOD;
				narratorParams.Text = context.TextManager.GetText("STR_TUT_V4_EMPOWEREDb");
				narratorParams.UseOkButton = true;
				narratorParams.TapToContinue = true;
				// Pressing OK advances to the final "ARENAd" message.
				narratorParams.OkAction = () => {
					narratorWindow.Perform();
				};

				narratorController.Init(narratorParams);
			};

			var narratorWindow3 = new TAction();
			narratorWindow3.PerformAction = () => {
				NarratorController.Param narratorParams = new NarratorController.Param();
				narratorParams.Type = NarratorController.NaratorType.DOWN_RIGHT;
				narratorParams.Emotion = NarratorController.NaratorEmotion.NEUTRAL;
				narratorParams.Text = context.TextManager.GetText("STR_TUT_V4_EMPOWEREDa");
				narratorParams.UseOkButton = true;
				narratorParams.TapToContinue = true;
				// Pressing OK advances to the "EMPOWEREDb" message. The chain runs in reverse of
				// declaration order: 3, then 2, then 1.
				narratorParams.OkAction = () => {
					narratorWindow2.Perform();
				};

				var openWindow = new OpenWindowAction( "TutorialNarratorDown", narratorParams, context );
				openWindow.Perform();

				// Must run after Perform so the window controller exists. The later messages
				// depend on this reference.
				narratorController = openWindow.WindowController as NarratorController;

			};

			var waitAction = new WaitForEventAction(Lib.Ui.Evt.Types.MapPortalUnlocked.ToString(), "2", "1");
			waitAction.EvenAction = () => {
				narratorWindow3.Perform();
			};
	
			// Only the wait action is a start action; the whole narrator chain hangs off its event
			// callback.
			part.StartActions.Add(waitAction);

			part.EndTriggers.Add(new Trigger() {
				Name = Lib.Ui.Evt.Types.Click.ToString(),
				Param = "TutorialNarratorDown",
			});

			return part;
		}
	}
}
