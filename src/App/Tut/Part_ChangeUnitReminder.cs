/*
 * Builds a tutorial part that fires when the window named by stepData.Trigger finishes opening. It
 * runs only after the "ChangeUnit" tutorial part has finished. It shows a frightened narrator in
 * the upper left with an OK button and tap-to-continue, closing on dismissal. The part ends when
 * the "TutorialNarrator" window is clicked.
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
	public class Part_ChangeUnitReminder
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			Part part = new Part(id);

			part.StartTriggers.Add(new Trigger() {
				Name = Lib.Ui.Evt.Types.WindowOpenFinished.ToString(),
				Param = stepData.Trigger,
			});

			var condition = new TutorialPartFinishedCondition("ChangeUnit");
			part.Conditions.Add(condition);

			var narratorWindow = new TAction();
			narratorWindow.PerformAction = () => {

				NarratorController.Param narratorParams = new NarratorController.Param();
				narratorParams.Type = NarratorController.NaratorType.UP_LEFT;
				narratorParams.Emotion = NarratorController.NaratorEmotion.FEAR;
				narratorParams.Text = context.TextManager.GetText("STR_TUT_V4_CHANGE_UNITc");
				narratorParams.TapToContinue = true;
				narratorParams.UseOkButton = true;
				narratorParams.CloseWindow = true;

				var openWindow = new OpenWindowAction( "TutorialNarrator", narratorParams, context );
				openWindow.Perform();
			};

			part.StartActions.Add(narratorWindow);

			part.EndTriggers.Add(new Trigger() {
				Name = Lib.Ui.Evt.Types.Click.ToString(),
				Param = "TutorialNarrator",
			});

			return part;
		}
	}
}
