/*
 * Offers a player who has no name a chance to choose one on the map. The part starts on
 * MapRegionReady ("2", "1") or on MapScene loading, and requires the Condition1 mission and the
 * PortalIntroduction part to be finished. Its only start action checks a saved flag and the user
 * name. If both show the rename was never offered, it blocks the versus window, shows a narrator
 * prompt and, once that window has finished closing, opens PlayerNameWindow.
 */
using App.Db;
using System;
using Lib.Ui;
using App.Ui;
using Map;

namespace App.Tut
{
	public class Part_PlayerName
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			var result = new Part(id);
			result.StartTriggers.Add(new Trigger() { Name = Evt.Types.MapRegionReady.ToString(), Param = "2", Param2="1"});
			result.StartTriggers.Add(new Trigger() { Name = Evt.Types.SceneLoaded.ToString(), Param = "MapScene"});

			var finishedTut = new FinishedMissionCondition(context.User, stepData.Condition1);
			var finishedIntroTut = new TutorialPartFinishedCondition("PortalIntroduction");
			result.Conditions.Add(finishedTut);
			result.Conditions.Add(finishedIntroTut);

			var waitForNarratorClosed = new WaitForEventAction(Evt.Types.WindowCloseFinisihed.ToString(), "TutorialNarratorDown");
			waitForNarratorClosed.EvenAction = delegate
			{
				context.WindowManager.OpenWindow(RCUiConfig.Window.PlayerNameWindow);
				// Once SeenChangeName is saved, later runs skip the prompt, because part2 checks
				// only whether the key exists and not its value.
				Root.Instance.DataSaver.Save(RCUiConfig.DataKey.SeenChangeName, true);
			};

			var narratorWindow = new TAction();
			narratorWindow.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.DOWN_RIGHT;
				param.Emotion = NarratorController.NaratorEmotion.GOOD;
				param.Text = context.TextManager.GetText("STR_TUT_V4_PLAYER_NAME");
				param.UseOkButton = true;
				param.TapToContinue = true;
				param.CloseWindow = true;

				// OK only arms the wait, so the name window opens after the narrator window has
				// finished closing rather than on top of it.
				param.OkAction = new Action(delegate 
				{
					waitForNarratorClosed.Perform();
				});

				var om = new OpenWindowAction("TutorialNarratorDown", param, context);
				om.Perform();
			};

			var blockVersusWindow = new TAction();
			blockVersusWindow.PerformAction = delegate
			{

				var map = UnityEngine.Object.FindObjectOfType<WorldMap>();
				if (map != null)
				{
					map.CancelAutomaticActions("versuswindow");
				}
				
			};

			var part2 = new TAction();
			part2.PerformAction = delegate
			{
				bool seenName = Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.SeenChangeName);
				// Both checks must pass: an empty or null name alone does not show the prompt once
				// the flag has been saved.
				if (!seenName && string.IsNullOrEmpty(context.User.Name))
				{
					blockVersusWindow.Perform();
					narratorWindow.Perform();

					// The end trigger is added only in this branch; when the prompt is skipped, no
					// end trigger is registered here.
					result.EndTriggers.Add(new Trigger() { Name = Evt.Types.WindowCloseFinisihed.ToString(), Param = RCUiConfig.Window.PlayerNameWindow});
				}
			};

			result.StartActions.Add(part2);

			return result;
		}

	}
}
