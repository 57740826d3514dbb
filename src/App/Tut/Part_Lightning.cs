/*
 * Builds a battle tutorial part that pauses the fight once the lightning unit button (BtnUnit_3)
 * becomes usable, highlights it and makes it glow, then waits for a click. Its closures share
 * captured locals (battle session, button controller, glow object, aim pointer), so the start
 * action initLightningHighlight must run first: it fills those locals and assigns the glow and
 * unglow bodies. After the click the game resumes, a pointer follows the enemy unit whose
 * prototype is named Grandpa1, and buttons stay switched off until BtnUnit_3 reports itself
 * disabled. A lost battle removes the pointer and resets the current step, and MissionWon ends the
 * part.
 */
using App.Db;
using App.Ui;
using App.Vis;
using Lib.Ui;
using Map;
using System;
using UnityEngine;

namespace App.Tut
{
	public static class Part_Lightning
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			var result = new Part(id);
			// The part starts on BattleLoaded only when the event parameter equals the step's
			// Condition1.
			result.StartTriggers.Add(new Trigger() { Name = Evt.Types.BattleLoaded.ToString(), Param = stepData.Condition1 });

			var pauseGameAction = new PauseGameAction(true);
			var unpauseGameAction = new PauseGameAction(false);
			var highlightLightningAction = new HighlightAction("BtnUnit_3", string.Empty, context, true, null, "Center", true, true, true);
			var unhighlightLightningAction = new HighlightAction("BtnUnit_3", string.Empty, context, false, null, null, true, true, true);
			unhighlightLightningAction.ConnectedAction = highlightLightningAction;
			// These stay null until initLightningHighlight or aimAction assigns them, so any
			// closure reading them depends on that order.
			BattleSession battleSession = null;
			BattleButtonController lightningCntr = null;
			GameObject lightningGlow = null;
			IScheduledAction lightningBump = null;
			EnableAllButtons enableAllBtn = null;

			var lightningGlowAction = new TAction();
			var lightningUnGlowAction = new TAction();
			var lightningReadyAction = new TAction();

			GameObject aimPointer = null;
			var aimAction = new TAction();

			aimAction.PerformAction = delegate
			{
				// Picks the first enemy visual whose prototype is named Grandpa1 as the aim
				// target.
				var grandpa = battleSession.BattleVisual.Manager.VisualEntities.Find(x =>
				{
					return ((x as Vis.Visual).Side == Battle.Components.CombatSide.Enemy) && (x as Vis.Visual).Prototype.name.Equals("Grandpa1");
				});
				
				aimPointer = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/ScenePointer");
				Layers.SetSortingLayer(aimPointer, "AboveUnits", 0);
				// The negative X scale mirrors the pointer horizontally while enlarging it by 1.3.
				aimPointer.transform.localScale = new Vector3(-1.3f, 1.3f, 1.0f);
				aimPointer.transform.position = (grandpa as Vis.Visual).transform.position;
				aimPointer.name = "AimPointer";
				var animator = aimPointer.GetComponent<Animator>();
				animator.SetTrigger("Tap");

				// Kept in the outer local so the spawn handler can switch buttons back on through
				// this same instance.
				enableAllBtn = new EnableAllButtons(false);
				enableAllBtn.Perform();

				// The scheduled job (0.1, true) keeps copying the target's position into the
				// pointer; the null check makes it stop moving the pointer once the pointer has
				// been destroyed and cleared.
				battleSession.BattleScheduler.Schedule(() =>
				{
					if (aimPointer != null)
					{
						aimPointer.transform.position = (grandpa as Vis.Visual).transform.position;
					}

				}, 0.1f, true);

			};
			
			// Waits, after the click, for BtnUnit_3 to send ChangeEnabled with "False".
			var waitForLightningSpawnAction = new WaitForEventAction(Evt.Types.ChangeEnabled.ToString(), "BtnUnit_3", "False");
			waitForLightningSpawnAction.EvenAction = delegate 
			{
				// Nulling the local lets the scheduled follow job and the battleLost handler skip
				// the destroyed pointer.
				UnityEngine.Object.Destroy(aimPointer);
				aimPointer = null;

				enableAllBtn.SetEnabled(true);
				enableAllBtn.Perform();
			};
			
			var waitForLightningClickAction = new WaitForEventAction(Evt.Types.Click.ToString(), "BtnUnit_3");
			waitForLightningClickAction.EvenAction = delegate
			{
				// Order: remove highlight and glow, resume the game, then show the aim pointer and
				// arm the wait for the button turning disabled.
				unhighlightLightningAction.Perform();
				lightningUnGlowAction.Perform();
				unpauseGameAction.Perform();
				aimAction.Perform();
				waitForLightningSpawnAction.Perform();
			};

			var waitForLightningReadyAction = new WaitForEventAction(Evt.Types.ChangeEnabled.ToString(), "BtnUnit_3", "True");
			waitForLightningReadyAction.EvenAction = delegate
			{
				lightningReadyAction.Perform();
			};
			lightningReadyAction.PerformAction = delegate
			{
				// The click wait is armed only after pausing, highlighting and glowing, so only a
				// click made while the button is presented moves the tutorial on.
				pauseGameAction.Perform();
				highlightLightningAction.Perform();
				lightningGlowAction.Perform();
				waitForLightningClickAction.Perform();
			};


			var initLightningHighlight = new TAction();
			initLightningHighlight.PerformAction = delegate
			{
				// Assigns battleSession, lightningCntr and the glow and unglow bodies, which the
				// ready, click and aim actions all use.
				var cardGlow = context.ResourceManager.LoadPrefab("Prefabs/Ui/Tut/TutorialBattleCardGlow");

				battleSession = UnityEngine.Object.FindObjectOfType<BattleSession>();
				// Index 3 of UnitButtons is taken as the button that the BtnUnit_3 events refer
				// to.
				var lightningBtnModel = battleSession.BattleVisual.UiGame.Params.BattleUiModel.UnitButtons[3];
				lightningCntr = battleSession.BattleVisual.UiGame.GetButtonCntr(lightningBtnModel);

				lightningGlowAction.PerformAction = delegate
				{
					// The glow is instantiated only once and reused; later calls just reactivate
					// it.
					if (lightningGlow == null)
					{
						lightningGlow = context.ResourceManager.Instantiate(cardGlow, true);
						var ls = lightningGlow.transform.localScale;
						lightningGlow.transform.SetParent(lightningCntr.View.Button.transform);
						lightningGlow.transform.SetAsFirstSibling();		// Fix sorting for tutorial glow
						// Scale is read before SetParent and restored after it, and the zero
						// offsets stretch the glow over the button's rect.
						lightningGlow.transform.localScale = ls;
						(lightningGlow.transform as RectTransform).offsetMax = Vector2.zero;
						(lightningGlow.transform as RectTransform).offsetMin = Vector2.zero;
					}

					lightningGlow.SetActive(true);
					var animator = (lightningCntr.View.Button).GetComponent<Animator>();
					// Fires the button's Bump trigger starting 3 after the current frame time with
					// Repeat(3); the handle is stored so the unglow action can remove it.
					lightningBump = Root.Instance.Scheduler.Add((time) => { animator.SetTrigger("Bump"); }).At(SystemTime.UtcFrameTime + 3).Repeat(3);
				};
				lightningUnGlowAction.PerformAction = delegate
				{
					lightningGlow.SetActive(false);
					Root.Instance.Scheduler.Remove(lightningBump);
				};

				// The button stays locked until the 13.0 scheduled job runs; it then unlocks and
				// presents the button at once if Available, or waits for it to report enabled.
				lightningCntr.LockButton(true);

				battleSession.BattleScheduler.Schedule(() =>
				{
					lightningCntr.LockButton(false);
					if (lightningBtnModel.Available)
					{
						lightningReadyAction.Perform();
					}
					else
					{
						waitForLightningReadyAction.Perform();
					}

				}, 13.0f, false);

			};

			var battleLost = new WaitForEventAction(Evt.Types.BattleFinished.ToString(), "Lost");
			battleLost.EvenAction = delegate
			{
				if (aimPointer != null)
				{
					UnityEngine.Object.Destroy(aimPointer);
					aimPointer = null;
				}

				// Besides removing any pointer, a loss resets the current tutorial step.
				Root.Instance.UiManager.Tutorial.ResetCurrentStep();

			};

			// Only the init and loss-watch actions start the part; every other action is reached
			// from their callbacks.
			result.StartActions.Add(initLightningHighlight);
			result.StartActions.Add(battleLost);
			result.EndTriggers.Add(new Trigger() { Name = Evt.Types.MissionWon.ToString(), Param = string.Empty });
			return result;
		}
	}
}
