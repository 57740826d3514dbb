/*
 * Holds factories that each build a Part from a TutorialStep. Each factory sets the start trigger,
 * adds conditions read from stepData fields, and lists start and end actions. Start actions run in
 * list order. Several end actions reuse variables that start actions assign, such as glow objects,
 * the map and episode controllers. So a part's end actions assume its start actions have already
 * run. Highlights come in highlight/unhighlight pairs joined through ConnectedAction.
 */
using System;
using App.Ui;
using Lib.Ui;
using Lib.Ui.Evt;
using UnityEngine;
using App.Map;
using App.Vis;
using App.Db;

namespace App.Tut {
	public static class Part_ArenaUnlocked {

		public static Part Create(UiContext context, string id, TutorialStep stepData) {
			Part part = new Part (id);

			// Starts on a SceneLoaded trigger whose param equals stepData.Trigger. It is gated by
			// a FinishedMissionCondition built from stepData.Condition1.
			part.StartTrigger = new Trigger( 0 ) { Name = Types.SceneLoaded.ToString(), Param = stepData.Trigger };

			FinishedMissionCondition condition = new FinishedMissionCondition (context.User, stepData.Condition1);
			part.Conditions.Add (condition);

			// 1. Highlight Pog
			HighlightAction highlightPog = new HighlightAction ("Slot16_Arena", string.Empty, context, true, "Episodes/Episode1", null, false, false, true, false, true);
			HighlightAction unhighlightPog = new HighlightAction ("Slot16_Arena", string.Empty, context, false, "Episodes/Episode1", null, false, false, true, false, true);
			unhighlightPog.ConnectedAction = highlightPog;

			// 2. Highlight Fight Button
			HighlightAction highlightFightBtn = new HighlightAction ("FightBtn1Q", string.Empty, context, true, "1QuestPanel", null, true, true, true, false, false);

			HighlightAction unhighlightFightBtn = new HighlightAction ("FightBtn1Q", string.Empty, context, false, "1QuestPanel", null, true, true, true, false, false);
			unhighlightFightBtn.ConnectedAction = highlightFightBtn;

			// Assigned by fightButtonGlow and read by unhightFightButtonGlow, so the end action
			// throws if the start one never ran.
			GameObject fightGlow = null; 
			TAction fightButtonGlow = new TAction ();
			fightButtonGlow.PerformAction = delegate() {
				highlightFightBtn.Perform();

				fightGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialArenaFightGlow");

				//Keeps the scale value of fightGlow prefab
				Vector3 loc = fightGlow.transform.localScale;
				// SetParent keeps the world transform by default, which rescales the object under
				// its new parent. Restoring the saved local scale afterwards keeps the prefab's
				// own scale.
				fightGlow.transform.SetParent(highlightFightBtn.componentToHighlight.transform);
				// As first sibling the glow renders before, and so behind, the button's other
				// children. A zero local position centres it on the parent's pivot.
				fightGlow.transform.SetAsFirstSibling();
				fightGlow.transform.localScale = loc;
				fightGlow.transform.localPosition = Vector3.zero;
			};

			TAction unhightFightButtonGlow = new TAction ();
			unhightFightButtonGlow.PerformAction = delegate() {
				unhighlightFightBtn.Perform();

				// Only deactivated, not destroyed; each run of fightButtonGlow instantiates a
				// fresh glow.
				fightGlow.SetActive(false);
			};

			GameObject pogGlow = null;
			TAction pogButtonGlow = new TAction ();
			pogButtonGlow.PerformAction = delegate() {
				highlightPog.Perform();

				pogGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialMapPogGlow");

				//Keeps the scale value of pogGlow prefab
				Vector3 loc = pogGlow.transform.localScale;
				pogGlow.transform.SetParent(highlightPog.componentToHighlight.transform);
				pogGlow.transform.SetAsFirstSibling();
				pogGlow.transform.localScale = loc;
				pogGlow.transform.localPosition = Vector3.zero;
			};

			TAction unhighlightPogButtonGlow = new TAction ();
			unhighlightPogButtonGlow.PerformAction = delegate() {
				// Unlike the fight button pair, the glow is hidden before the unhighlight runs.
				pogGlow.SetActive(false);
				unhighlightPog.Perform();
			};

			// Filled in by mapAction and reused by unmapAction, which therefore depends on
			// mapAction having run.
			Map.Map map = null;
			EpisodeController episode1 = null;
			EpisodeController episode2 = null;
			TAction mapAction = new TAction();
			mapAction.PerformAction = delegate() {
				// Needs an active GameObject named "Map" that carries a Map component.
				map = GameObject.Find("Map").GetComponent<Map.Map>();
				map.CenterMapToMission("ep01_arena01");
				map.OpenVersusFlag = false;

				episode1 = map.Episodes.Find(x => x.name.Equals("Episode1"));
				episode2 = map.Episodes.Find(x => x.name.Equals("Episode2"));

				// Disables the CircleCollider2D of every Episode1 mission except ep01_arena01.
				// Episode2's ep02_main01 is disabled as well, so the arena is the only one of
				// these missions left with an enabled collider.
				for(int i = 0; i < episode1.MissionCtrls.Count; i++) {
					if(episode1.MissionCtrls[i].Id.Equals("ep01_arena01")) {
						continue;
					}

					CircleCollider2D collider = episode1.MissionCtrls[i].GetComponent<CircleCollider2D>();
					if(collider != null) {
						collider.enabled = false;
					}
				}
				
				MissionController continueEpisodeController = episode2.MissionCtrls.Find(x => x.Id.Equals("ep02_main01"));
				CircleCollider2D collider2 = continueEpisodeController.GetComponent<CircleCollider2D>();
				if(collider2 != null) {
					collider2.enabled = false;
				}
			};

			TAction unmapAction = new TAction();
			unmapAction.PerformAction = delegate() {
				// Sets enabled to true on the same colliders without recording their earlier
				// state. A collider that was already disabled before the part started ends up
				// enabled.
				for(int i = 0; i < episode1.MissionCtrls.Count; i++) {
					if(episode1.MissionCtrls[i].Id.Equals("ep01_arena01")) {
						continue;
					}
					
					CircleCollider2D collider = episode1.MissionCtrls[i].GetComponent<CircleCollider2D>();
					if(collider != null) {
						collider.enabled = true;
					}
				}
				
				MissionController continueEpisodeController = episode2.MissionCtrls.Find(x => x.Id.Equals("ep02_main01"));
				CircleCollider2D collider2 = continueEpisodeController.GetComponent<CircleCollider2D>();
				if(collider2 != null) {
					collider2.enabled = true;
				}
			};

			// 3. Arena fight glow

			TAction arenaFightGlow = new TAction ();
			arenaFightGlow.PerformAction = delegate() {

				// Chooses which window event releases the fight-button glow. With the choose_name
				// experiment on and no user name, it waits for PlayerNameWindow to finish closing;
				// otherwise it waits for ArenaWindow to finish opening.
				if(Root.Instance.Experimentation.Passes("choose_name") && string.IsNullOrEmpty(context.User.Name)) {
					new WaitForEventAction(Types.WindowCloseFinisihed.ToString(), "PlayerNameWindow") {
						EvenAction = delegate() {
							fightButtonGlow.Perform();
						},
					}.Perform();
				} else {
					new WaitForEventAction(Types.WindowOpenFinished.ToString(), "ArenaWindow") {
						EvenAction = delegate() {
							fightButtonGlow.Perform();
						},
					}.Perform();
				}
			};
			// List order is run order: the event wait is registered first, then the map is centred
			// and colliders disabled, then the pog glow appears.
			part.StartActions.Add (arenaFightGlow);
			part.StartActions.Add (mapAction);
			part.StartActions.Add (pogButtonGlow);


			// A click on FightBtn1Q ends the part. The end actions then undo the fight glow, the
			// pog glow and the collider changes, in that order.
			part.EndTriggers.Add (new Trigger (0) { Name = Types.Click.ToString(), Param = "FightBtn1Q" });
			part.EndActions.Add (unhightFightButtonGlow);
			part.EndActions.Add (unhighlightPogButtonGlow);
			part.EndActions.Add (unmapAction);

			return part;
		}
	}

	public static class Part_BarrelHint {

		public static Part Create(UiContext context, string id, TutorialStep stepData) {
			Part part = new Part (id);

			// Starts when a battle loads, with an empty param. It needs the mission in Condition1
			// and the minion in Condition2.
			part.StartTrigger = new Trigger( 0 ) { Name = Types.BattleLoaded.ToString(), Param = string.Empty };

			FinishedMissionCondition condition = new FinishedMissionCondition (context.User, stepData.Condition1);
			HasMinionCondition condition2 = new HasMinionCondition (context.User, stepData.Condition2);

			part.Conditions.Add (condition);
			part.Conditions.Add (condition2);

			// The game is paused before the hint opens. The wait resumes it only when a TutV2Hint
			// WindowClose event arrives.
			PauseGameAction pause = new PauseGameAction(true);
			OpenWindowAction openHint = new OpenWindowAction(RCUiConfig.Window.TutV2Hint, "Barrel", context, true);
			WaitForEventAction wait = new WaitForEventAction(Types.WindowClose.ToString(), RCUiConfig.Window.TutV2Hint);
			wait.EvenAction = delegate() {
				new PauseGameAction(false).Perform ();
			};

			part.StartActions.Add(pause);
			part.StartActions.Add(openHint);
			part.StartActions.Add(wait);

			// No end actions are added, so unpausing relies entirely on the WindowClose event
			// caught by wait.
			part.EndTriggers.Add (new Trigger (0) { Name = Types.Click.ToString(), Param = "BtnHintOK" });

			return part;
		}
	}

	/// <summary>
	/// Same flow as Part_BarrelHint, but it opens the hint with "Boomzi" as its parameter.
	/// </summary>
	public static class Part_BoomziHint {
		
		public static Part Create(UiContext context, string id, TutorialStep stepData) {
			Part part = new Part (id);
			
			part.StartTrigger = new Trigger( 0 ) { Name = Types.BattleLoaded.ToString(), Param = string.Empty };
			
			FinishedMissionCondition condition = new FinishedMissionCondition (context.User, stepData.Condition1);
			HasMinionCondition condition2 = new HasMinionCondition (context.User, stepData.Condition2);
			
			part.Conditions.Add (condition);
			part.Conditions.Add (condition2);
			
			PauseGameAction pause = new PauseGameAction(true);
			OpenWindowAction openHint = new OpenWindowAction(RCUiConfig.Window.TutV2Hint, "Boomzi", context, true);
			WaitForEventAction wait = new WaitForEventAction(Types.WindowClose.ToString(), RCUiConfig.Window.TutV2Hint);
			wait.EvenAction = delegate() {
				new PauseGameAction(false).Perform ();
			};
			
			part.StartActions.Add(pause);
			part.StartActions.Add(openHint);
			part.StartActions.Add(wait);
			
			part.EndTriggers.Add (new Trigger (0) { Name = Types.Click.ToString(), Param = "BtnHintOK" });
			
			return part;
		}
	}

	public class Part_ChangeUnit {

		public Part_ChangeUnit() {
		}

		public static Part Create(UiContext context, string id, TutorialStep stepData) {
			Part part = new Part (id);

			// Starts on a Click trigger whose param is stepData.Trigger.
			part.StartTrigger = new Trigger( 0 ) { Name = Types.Click.ToString(), Param = stepData.Trigger };

			FinishedMissionCondition condition1 = new FinishedMissionCondition (context.User, stepData.Condition1);
			// stepData.Condition2 must parse as an int: int.Parse throws FormatException for other
			// text and ArgumentNullException for null.
			MinionsCountCondition notEnoughMinionsCondition = new MinionsCountCondition (context.User, int.Parse (stepData.Condition2));

			part.Conditions.Add (condition1);
			part.Conditions.Add (notEnoughMinionsCondition);

			// The same id names the narrator window and the end trigger's param, so a Click
			// trigger with this window id ends the part.
			string Id = "TutorialNarrator";

			NarratorController.Param param = new NarratorController.Param();
			param.Emotion = NarratorController.NaratorEmotion.NEUTRAL;
			param.Type = NarratorController.NaratorType.UP_LEFT;
			param.Text = context.TextManager.GetText("STR_TUT_CHANGE_UNIT");
			param.UseOkButton = true;
			param.CloseWindow = true;
			param.TapToContinue = true;

			OpenWindowAction openWindowAction = new OpenWindowAction (Id, param, context, false);

			part.StartActions.Add (openWindowAction);
			part.EndTriggers.Add (new Trigger (0) { Name = Types.Click.ToString(), Param = Id });

			return part;
		}
	}

	public static class Part_Episode2Intro {

		public static Part Create(UiContext context, string id, TutorialStep stepData) {
			Part part = new Part (id);

			part.StartTrigger = new Trigger( 0 ) { Name = Types.BattleLoaded.ToString(), Param = string.Empty };

			// A MissionCondition with one property check: Id must equal stepData.Condition1.
			MissionCondition condition = new MissionCondition ();
			condition.PropertyConds.Add ( new StringPropertyCondition (){ Name = "Id", StrValue = stepData.Condition1 });
			part.Conditions.Add (condition);

			// play is PauseGameAction(true), run before the intro window opens. pause is
			// PauseGameAction(false), run as the end action. This matches the true-then-false
			// order used by the hint parts.
			PauseGameAction play = new PauseGameAction (true);
			PauseGameAction pause = new PauseGameAction (false);
			OpenWindowAction openWindow = new OpenWindowAction ("EpisodeIntroWindow", "Episode02", context, false);
			
			part.StartActions.Add(play);

			part.StartActions.Add (openWindow);

			// Ends when EpisodeIntroWindow sends WindowClose, which then runs the pause end
			// action.
			part.EndTriggers.Add (new Trigger (0) { Name = Types.WindowClose.ToString(), Param = "EpisodeIntroWindow" });

			part.EndActions.Add (pause);

			return part;
		}
	}

	public class Part_FreeChest {
		
		public Part_FreeChest() {
		}
		
		public static Part Create(UiContext context, string id, TutorialStep stepData) {
			Part part = new Part (id);

			// Starts on SceneLoaded with param stepData.Trigger. This factory reads
			// stepData.Condition2 for the finished-mission check, not Condition1, and also needs
			// FreeChestCondition.
			part.StartTrigger = new Trigger (0) { Name = Types.SceneLoaded.ToString(), Param = stepData.Trigger };
			
			FinishedMissionCondition condition1 = new FinishedMissionCondition (context.User, stepData.Condition2);
			FreeChestCondition freeChestCondition = new FreeChestCondition(context.User);
			
			part.Conditions.Add (condition1);
			part.Conditions.Add (freeChestCondition);

			NarratorController.Param regularFreePlayerNarratorParam = new NarratorController.Param ();
			regularFreePlayerNarratorParam.Type = NarratorController.NaratorType.UP_LEFT;
			regularFreePlayerNarratorParam.Emotion = NarratorController.NaratorEmotion.OOO;
			regularFreePlayerNarratorParam.Text = context.TextManager.GetText ("STR_TUT_V2_FREE_CHEST");
			regularFreePlayerNarratorParam.UseOkButton = true;
			regularFreePlayerNarratorParam.CloseWindow = true;
			regularFreePlayerNarratorParam.TapToContinue = true;
			
			string narratorWinId = "TutorialNarrator";
			// Not a start action. It runs only from waitForChestClaimWinClose, after
			// WinChestWindow finishes closing.
			OpenWindowAction openWinAction = new OpenWindowAction( narratorWinId, regularFreePlayerNarratorParam, context, false );
			
			HighlightAction highlightChestAction = new HighlightAction ("BtnClaimChestBig" , string.Empty, context, true, "Hud", null, true, false, false, false, true);
			highlightChestAction.pointerMirroredZ = true;
			
			HighlightAction unhighlightChestAction = new HighlightAction ("BtnClaimChestBig" , string.Empty, context, false, "Hud", null, true, false, false, false, true);
			unhighlightChestAction.ConnectedAction = highlightChestAction;
			
			WaitForEventAction waitForChestClaimWinClose = new WaitForEventAction (Types.WindowCloseFinisihed.ToString(), RCUiConfig.Window.WinChestWindow);
			waitForChestClaimWinClose.EvenAction = delegate() { openWinAction.Perform (); };

			// Captured by both deactivate and activate. activate reuses the map found by
			// deactivate, so it assumes deactivate ran first.
			Map.Map map = null;
			TAction deactivate = new TAction ();
			deactivate.PerformAction = delegate() {
				map = GameObject.Find("Map").GetComponent<Map.Map>();
				// Both Enabled and MapOriginalEnableState are set false, and activate later sets
				// both back to true.
				map.Enabled = false;
				map.MapOriginalEnableState = false;
				map.OpenVersusFlag = false;
			};

			TAction activate = new TAction ();
			activate.PerformAction = delegate() {
				map.Enabled = true;
				map.MapOriginalEnableState = true;
			};

			part.StartActions.Add (deactivate);
			part.StartActions.Add (highlightChestAction);
			
			part.EndTriggers.Add( new Trigger (0) { Name = Types.Click.ToString(), Param = "BtnClaimChestBig" });
			
			// Order matters: the map is re-enabled and the chest unhighlighted first. Then the
			// wait is registered, so the narrator opens once the chest window has closed.
			part.EndActions.Add (activate);
			part.EndActions.Add (unhighlightChestAction);
			part.EndActions.Add (waitForChestClaimWinClose);
			
			return part;
		}
	}
}
