/*
 * Points the player to the first quest tile. The part starts when the step's scene loads, if the
 * Condition1 mission is finished and the Condition2 quest is active. A narrator prompt in the
 * UP_LEFT position closes on OK and then highlights Quest_Tile_quest_l02_t01 with a glow prefab
 * placed under it. Clicking the tile ends the part, and the end action removes the highlight and
 * hides the glow.
 */
using System;
using App.Db;
using Lib.Ui;
using App.Ui;
using UnityEngine;
using Map;

namespace App.Tut
{
	public class Part_Quest1
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			var result = new Part(id);
			result.StartTriggers.Add(new Trigger() { Name = Evt.Types.SceneLoaded.ToString(), Param = stepData.Trigger });

			var finishedTut = new FinishedMissionCondition(context.User, stepData.Condition1);
			var questActive = new QuestActiveCondition(context.User, stepData.Condition2);
			result.Conditions.Add(finishedTut);
			result.Conditions.Add(questActive);

			var highlight = new HighlightAction("Quest_Tile_quest_l02_t01", string.Empty, context, true);
			var unhighlight = new HighlightAction("Quest_Tile_quest_l02_t01", string.Empty, context, false);
			unhighlight.ConnectedAction = highlight;
			// Shared with clearAction, which hides the glow only if it was created.
			GameObject buttonGlow = null;
			var highlightQuestButton = new TAction();
			highlightQuestButton.PerformAction = delegate
			{
				highlight.Perform();
				var go = highlight.componentToHighlight;

				// The glow is created only when the highlight found a component to attach it to.
				if (null != go)
				{
					buttonGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/QuestButtonGlow");
					if (null != buttonGlow)
					{
						var ls = buttonGlow.transform.localScale;
						buttonGlow.transform.SetParent(go.transform);
						// Moving the glow to first sibling draws it before the tile's other
						// children, so it sits behind them.
						buttonGlow.transform.SetAsFirstSibling();		// Fix sorting for tutorial glow
						// Scale is read before SetParent and restored after it, and the glow is
						// centred at local zero.
						buttonGlow.transform.localScale = ls;
						buttonGlow.transform.localPosition = Vector3.zero;
					}
				}
			};

			var ta = new TAction();
			// Cancels the map's automatic "versuswindow" action only if a WorldMap is present.
			ta.PerformAction = delegate
			{
				var map = UnityEngine.Object.FindObjectOfType<WorldMap>();
				if (map != null)
				{
					map.CancelAutomaticActions("versuswindow");
				}
			};

			var narratorWindowStartQuest = new TAction();
			narratorWindowStartQuest.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.UP_LEFT;
				param.Emotion = NarratorController.NaratorEmotion.OOO;
				param.Text = context.TextManager.GetText("STR_TUT_V4_QUESTa");
				param.TapToContinue = true;
				param.UseOkButton = true;
				param.CloseWindow = true;
				param.OkAction = new Action(delegate
				{
					highlightQuestButton.Perform();
				});


				var om = new OpenWindowAction(@"TutorialNarrator", param, context);
				om.Perform();
			};

			result.StartActions.Add(ta);
			result.StartActions.Add(narratorWindowStartQuest);
			var clearAction = new TAction();
			clearAction.PerformAction = delegate
			{
				unhighlight.Perform();
				if (null != buttonGlow)
				{
					// The glow is deactivated rather than destroyed.
					buttonGlow.SetActive(false);
				}
			};

			result.EndTriggers.Add(new Trigger() { Name = Evt.Types.Click.ToString(), Param = "Quest_Tile_quest_l02_t01"});
			result.EndActions.Add(clearAction);

			return result;
		}
	}
}
