/*
 * Guides the player to claim the reward of a completed quest. The part starts on the step's scene
 * once the Condition1 quest is completed; it cancels the map's automatic "versuswindow" action and
 * runs four narrator pages (QUESTd to QUESTg) that share one controller. The first page opens the
 * window and stores the controller in nc, and the later pages re-initialize it. The last page's OK
 * highlights the quest tile with a glow and waits for a tile click. That click removes the tile
 * highlight and glow and highlights BtnQuestClaim with its own glow. A click on the claim button
 * ends the part, and the end action clears the claim highlight.
 */
using System;
using App.Db;
using Lib.Ui;
using App.Ui;
using Map;
using UnityEngine;

namespace App.Tut
{
	public class Part_Quest1Completed
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			var result = new Part(id);
			result.StartTriggers.Add(new Trigger() { Name = Evt.Types.SceneLoaded.ToString(), Param = stepData.Trigger });

			var condition1 = new QuestCompletedCondition(context.User, stepData.Condition1);
			result.Conditions.Add(condition1);

			var highlight = new HighlightAction("Quest_Tile_quest_l02_t01", string.Empty, context, true);
			var unhighlight = new HighlightAction("Quest_Tile_quest_l02_t01", string.Empty, context, false);
			
			unhighlight.ConnectedAction = highlight;

			var highlightClaim = new HighlightAction("BtnQuestClaim", string.Empty, context, true);
			var unhighlightClaim = new HighlightAction("BtnQuestClaim", string.Empty, context, false);
			unhighlightClaim.ConnectedAction = highlightClaim;

			// Shared with waitForQuestClick, which hides the tile glow when the tile is clicked.
			GameObject buttonGlow = null;
			var highlightQuestButton = new TAction();
			highlightQuestButton.PerformAction = delegate
			{
				highlight.Perform();
				var go = highlight.componentToHighlight;

				// The tile glow is attached only when the highlight found its component.
				if (null != go)
				{
					buttonGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/QuestButtonGlow");
					if (null != buttonGlow)
					{
						var ls = buttonGlow.transform.localScale;
						buttonGlow.transform.SetParent(go.transform);
						buttonGlow.transform.SetAsFirstSibling();		// Fix sorting for tutorial glow
						buttonGlow.transform.localScale = ls;
						buttonGlow.transform.localPosition = Vector3.zero;
					}
				}
			};

			// Shared with clearAction, which hides the claim glow when the part ends.
			GameObject claimGlow = null;
			var highlightClaimButton = new TAction();
			highlightClaimButton.PerformAction = delegate
			{
				highlightClaim.Perform();
				var go = highlightClaim.componentToHighlight;
				claimGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/QuestClaimGlow");

				// The claim glow is parented and centred only when both the button and the new
				// instance exist.
				if (null != go && null != claimGlow)
				{
					var ls = claimGlow.transform.localScale;
					claimGlow.transform.SetParent(go.transform);
					claimGlow.transform.SetAsFirstSibling();		// Fix sorting for tutorial glow
					claimGlow.transform.localScale = ls;
					claimGlow.transform.localPosition = Vector3.zero;
				}
			};

			// Armed only from the last narrator page's OK, after the tile highlight is already
			// shown.
			var waitForQuestClick = new WaitForEventAction(Evt.Types.Click.ToString(), "Quest_Tile_quest_l02_t01");
			waitForQuestClick.EvenAction = delegate
			{
				unhighlight.Perform();
				if (null != buttonGlow)
				{ 
					// The tile glow is only deactivated; the claim step then takes over the
					// highlighting.
					buttonGlow.SetActive(false);
				}

				highlightClaimButton.Perform();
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

			// Assigned by narratorWindowQuestReady, which opens the window; pages 2 to 4 reuse
			// this controller.
			NarratorController nc = null;
			var narratorWindow4 = new TAction();
			narratorWindow4.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.UP_LEFT;
				param.Emotion = NarratorController.NaratorEmotion.GOOD;
				param.Text = context.TextManager.GetText("STR_TUT_V4_QUESTg");
				param.TapToContinue = true;
				param.UseOkButton = true;
				// Only the last page sets CloseWindow; earlier pages keep the window open for the
				// next text.
				param.CloseWindow = true;
				param.OkAction = new Action(delegate
				{
					highlightQuestButton.Perform();
					waitForQuestClick.Perform();
				});

				nc.Init(param);
			};

			var narratorWindow3 = new TAction();
			narratorWindow3.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.UP_LEFT;
				param.Emotion = NarratorController.NaratorEmotion.OOO;
				param.Text = context.TextManager.GetText("STR_TUT_V4_QUESTf");
				param.TapToContinue = true;
				param.UseOkButton = true;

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
				param.Type = NarratorController.NaratorType.UP_LEFT;
				param.Emotion = NarratorController.NaratorEmotion.NEUTRAL;
				param.Text = context.TextManager.GetText("STR_TUT_V4_QUESTe");
				param.TapToContinue = true;
				param.UseOkButton = true;

				param.OkAction = new Action(delegate
				{
					narratorWindow3.Perform();
				});

				nc.Init(param);
			};

			var narratorWindowQuestReady = new TAction();
			narratorWindowQuestReady.PerformAction = delegate
			{
				var param = new NarratorController.Param();
				param.Type = NarratorController.NaratorType.UP_LEFT;
				param.Emotion = NarratorController.NaratorEmotion.HAPPY;
				param.Text = context.TextManager.GetText("STR_TUT_V4_QUESTd");
				param.TapToContinue = true;
				param.UseOkButton = true;

				param.OkAction = new Action(delegate
				{
					narratorWindow2.Perform();
				});

				// Only this first page opens a TutorialNarrator window; the controller it returns
				// is kept for the following pages.
				var om = new OpenWindowAction(@"TutorialNarrator", param, context);
				om.Perform();
				nc = om.WindowController as NarratorController;
			};

			result.StartActions.Add(ta);
			result.StartActions.Add(narratorWindowQuestReady);
			var clearAction = new TAction();
			clearAction.PerformAction = delegate
			{
				unhighlightClaim.Perform();
				if (null != claimGlow)
				{
					claimGlow.SetActive(false);
				}
			};

			// The part ends on the claim click, not on the tile click, which only advances to the
			// claim highlight.
			result.EndTriggers.Add(new Trigger() { Name = Evt.Types.Click.ToString(), Param = "BtnQuestClaim" });
			result.EndActions.Add(clearAction);

			return result;
		}
	}
}
