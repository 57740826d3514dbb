/*
 * Introduces a map portal. When the step's trigger scene loads and the Condition1 mission is
 * finished, map swiping is turned off and the part waits for MapPortalUnlocked ("1", "1"). A
 * narrator window then opens; its OK button re-initializes the same controller with a second text
 * and highlights MapFinishButtonAdam(Clone) under Villagers(Clone) with a vertically mirrored
 * pointer. A click on FinishLeagueButton ends the part: the highlight is removed, swiping is
 * restored and the narrator window is closed.
 */
using App.Db;
using App.Ui;
using Lib.Ui;
using Map;
using System;
using UnityEngine;

namespace App.Tut
{
	public class Part_PortalIntroduction
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			var result = new Part(id);
			result.StartTriggers.Add(new Trigger() { Name = Evt.Types.SceneLoaded.ToString(), Param = stepData.Trigger });

			var finishedTut = new FinishedMissionCondition(context.User, stepData.Condition1);
			result.Conditions.Add(finishedTut);

			var highlightAction = new HighlightAction("MapFinishButtonAdam(Clone)", string.Empty, context, true, "Villagers(Clone)", null, false, false, true, false, true);
			highlightAction.pointerMirroredY = true;
			var unhighlightAction = new HighlightAction("MapFinishButtonAdam(Clone)", string.Empty, context, false, "Villagers(Clone)", null, false, false, true, false, true);
			unhighlightAction.ConnectedAction = highlightAction;

			// Set when the first narrator window opens; narratorWindow2 reuses this controller
			// rather than opening a second window.
			NarratorController nc = null;

			var narratorWindow2 = new TAction();
			narratorWindow2.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.DOWN_RIGHT;
				param.Emotion = NarratorController.NaratorEmotion.HAPPY;
				param.Text = context.TextManager.GetText("STR_TUT_V4_ARENAd");
				nc.Init(param);
			};

			var narratorWindow = new TAction();
			narratorWindow.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.DOWN_RIGHT;
				param.Emotion = NarratorController.NaratorEmotion.GOOD;
				param.Text = context.TextManager.GetText("STR_TUT_V4_CHICKENa");
				param.UseOkButton = true;
				param.TapToContinue = true;

				param.OkAction = new Action(delegate 
				{
					narratorWindow2.Perform();
					// The second text and the highlight are shown together from the same OK
					// callback.
					highlightAction.Perform();
				});

				var om = new OpenWindowAction("TutorialNarratorDown", param, context);
				om.Perform();
				nc = om.WindowController as NarratorController;
			};

			var waitForLocAvail = new WaitForEventAction(Evt.Types.MapPortalUnlocked.ToString(), "1", "1");
			waitForLocAvail.EvenAction = delegate
			{
				narratorWindow.Perform();
			};

			// Shared so reinitSwipe turns swiping back on for the same map that cancelSwipe turned
			// off; if none was found, both do nothing.
			WorldMap map = null;
			var cancelSwipe = new TAction();
			cancelSwipe.PerformAction = delegate
			{
				map = UnityEngine.Object.FindObjectOfType<WorldMap>();
				if (map != null)
				{
					map.SwipeEnabled = false;
				}
			};

			var reinitSwipe = new TAction();
			reinitSwipe.PerformAction = delegate
			{
				if (map != null)
				{
					map.SwipeEnabled = true;
				}
			};

			result.StartActions.Add(waitForLocAvail);
			result.StartActions.Add(cancelSwipe);
			result.EndTriggers.Add(new Trigger() { Name = Evt.Types.Click.ToString(), Param = "FinishLeagueButton" });
			result.EndActions.Add(unhighlightAction);
			result.EndActions.Add(reinitSwipe);
			// The narrator window is closed explicitly here because neither narrator page sets
			// CloseWindow.
			result.EndActions.Add(new CloseWindowAction("TutorialNarratorDown", context));

			return result;
		}
	}
}
