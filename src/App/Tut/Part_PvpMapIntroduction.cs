/*
 * Shows four narrator pages on the map and then opens the versus window for a fixed mission. The
 * first page opens a TutorialNarratorDown window and keeps its NarratorController; each OK
 * re-initializes that same controller with the next text, from ARENAa to ARENAd. Only the last
 * page sets CloseWindow, and its OK stores mission l01_t01_pvp05 as the selected mission and opens
 * VersusWindow. Before the narrator starts, the map's automatic "versuswindow" action is
 * cancelled. The part ends when the narrator window closes.
 */
using App.Db;
using App.Ui;
using Lib.Ui;
using Map;
using System;

namespace App.Tut
{
	public class Part_PvpMapIntroduction
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{

			var result = new Part(id);
			result.StartTriggers.Add(new Trigger() { Name = Evt.Types.SceneLoaded.ToString(), Param = stepData.Trigger });

			var finishedTut = new FinishedMissionCondition(context.User, stepData.Condition1);
			result.Conditions.Add(finishedTut);

			// Assigned only by narratorWindow, so each later page needs the first page to have
			// run.
			NarratorController nc = null;

			var openVersusAction = new TAction();
			openVersusAction.PerformAction = delegate
			{
				// The mission is fixed here rather than taken from the step data.
				string missionId = "l01_t01_pvp05";
				var mission = Root.Instance.Session.Data.Missions[missionId];

				// The mission is pushed under SelectedMission before VersusWindow is opened.
				Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.SelectedMission, mission);
				Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.VersusWindow);
			};

			var narratorWindow4 = new TAction();
			narratorWindow4.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.DOWN_RIGHT;
				param.Emotion = NarratorController.NaratorEmotion.HAPPY;
				param.Text = context.TextManager.GetText("STR_TUT_V4_ARENAd");
				param.UseOkButton = true;
				param.TapToContinue = true;
				// Only this last page closes the narrator window, which also meets the WindowClose
				// end trigger.
				param.CloseWindow = true;

				param.OkAction = new Action(delegate
				{
					openVersusAction.Perform();
				});

				nc.Init(param);
			};

			var narratorWindow3 = new TAction();
			narratorWindow3.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.DOWN_RIGHT;
				param.Emotion = NarratorController.NaratorEmotion.OOO;
				param.Text = context.TextManager.GetText("STR_TUT_V4_ARENAc");
				param.UseOkButton = true;
				param.TapToContinue = true;

				param.OkAction = new Action(delegate
				{
					narratorWindow4.Perform();
				});

				nc.Init(param);
			};

			var narratorWindow2 = new TAction();
			narratorWindow2.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.DOWN_RIGHT;
				param.Emotion = NarratorController.NaratorEmotion.OOO;
				param.Text = context.TextManager.GetText("STR_TUT_V4_ARENAb");
				param.UseOkButton = true;
				param.TapToContinue = true;

				param.OkAction = new Action(delegate
				{
					narratorWindow3.Perform();
				});

				nc.Init(param);
			};

			var narratorWindow = new TAction();
			narratorWindow.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.DOWN_RIGHT;
				param.Emotion = NarratorController.NaratorEmotion.NEUTRAL;
				param.Text = context.TextManager.GetText("STR_TUT_V4_ARENAa");
				param.UseOkButton = true;
				param.TapToContinue = true;

				param.OkAction = new Action(delegate
				{
					narratorWindow2.Perform();
				});

				var om = new OpenWindowAction("TutorialNarratorDown", param, context);
				om.Perform();
				nc = om.WindowController as NarratorController;
			};
			
			
			var ta = new TAction();
			ta.PerformAction = delegate
			{
				var map = UnityEngine.Object.FindObjectOfType<WorldMap>();
				if (map != null)
				{
					map.CancelAutomaticActions("versuswindow");
				}
			};

			// The automatic versuswindow action is cancelled in the action added before the
			// narrator's, so the tutorial opens the versus window itself.
			result.StartActions.Add(ta);
			result.StartActions.Add(narratorWindow);
			result.EndTriggers.Add(new Trigger() { Name = Evt.Types.WindowClose.ToString(), Param = "TutorialNarratorDown"});

			return result;
		}
	}
}
