/*
 * Builds the free shop chest tutorial part, which starts when the main-frame section named by
 * stepData.Trigger loads. It runs only if the mission in Condition1 is finished and no "FreeChest"
 * timed lock exists. On start it scrolls the shop to the chest category and freezes scrolling,
 * highlights the free chest with a glow, and cancels world map automatic actions. When a
 * "NetAction" finishes, it undoes the highlight, glow and scroll lock and refreshes the chest
 * card.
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
	public static class Part_FreeShopChest
	{
		public static Part Create(UiContext context, string id, TutorialStep stepData)
		{
			Part part = new Part(id); 

			part.StartTriggers.Add(new Trigger() {
				Name = Lib.Ui.Evt.Types.MainFrameSectionLoaded.ToString(),
				Param = stepData.Trigger,
			});

			var missionCondition = new FinishedMissionCondition(context.User, stepData.Condition1);
			part.Conditions.Add(missionCondition);

			var condition = new ShopFreeChestCondition(context.User);
			part.Conditions.Add(condition);

			// Highlight free chest S element
			var highlightFreeChest = new HighlightAction(context.User.Data.Globals.FreeChestId, string.Empty, context, true);
			var unhighlightFreeChest = new HighlightAction(context.User.Data.Globals.FreeChestId, string.Empty, context, false);
			// Links the unhighlight action to the highlight it reverses.
			unhighlightFreeChest.ConnectedAction = highlightFreeChest;
			// These locals are shared between the start and end closures. shopCntr and
			// freeChestGlow are set only when the start step finds the shop content.
			ShopContentController shopCntr = null;
			GameObject freeChestGlow = null;
			ShopCardController chestCardCntr = null;

			var highlightAction = new TAction();
			highlightAction.PerformAction = () => {
				var navigation = Root.Instance.UiManager.GetController<Lib.Ui.MainFrameController>();
				shopCntr = (ShopContentController)navigation.MiddleContent<ShopContentController>();
				if (shopCntr != null) {
					shopCntr.ShopView.EnableScroll(false);
					// Scrolls to the chest category first, then holds the position so the
					// highlighted card stays under the glow.
					shopCntr.ShopView.ScrollContent(-1, ShopContentLoader.ChestCategory);
					shopCntr.ShopView.HoldScrollPos = true; // Disable auto-scroll content

					highlightFreeChest.Perform();

					freeChestGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialCardGlow");
					var glowScale = freeChestGlow.transform.localScale;
					// SetParent keeps the world transform by default, which changes localScale;
					// the saved local scale is restored after reparenting.
					freeChestGlow.transform.SetParent(highlightFreeChest.componentToHighlight.transform);
					// Sibling index 1 places the glow directly after the card's first child in
					// draw order.
					freeChestGlow.transform.SetSiblingIndex(1);
					freeChestGlow.transform.localScale = glowScale;

					chestCardCntr = highlightFreeChest.componentToHighlight.GetComponent<ShopCardController>();
					if (chestCardCntr != null) {
						// Centres the glow on the buy button when the card controller is present.
						freeChestGlow.transform.position = chestCardCntr.View.BtnBuy.transform.position;
					}
				}
			};
			part.StartActions.Add(highlightAction);

			var stopDummyBattleAction = new TAction();
			stopDummyBattleAction.PerformAction = () => {
				var worldMapController = UnityEngine.Object.FindObjectOfType<global::Map.WorldMap>();
				if (worldMapController != null) {
					// Stops the world map's automatic "versuswindow" actions so they cannot
					// interrupt the shop step.
					worldMapController.CancelAutomaticActions("versuswindow");
				}
			};
			part.StartActions.Add(stopDummyBattleAction);

			var unhighlightAction = new TAction();
			unhighlightAction.PerformAction = () => {
				unhighlightFreeChest.Perform();
				freeChestGlow.SetActive(false);
				shopCntr.ShopView.HoldScrollPos = false; // Enable auto-scroll content
				shopCntr.ShopView.EnableScroll(true);
				if (chestCardCntr != null)
					chestCardCntr.Refresh();
			};
			part.EndActions.Add(unhighlightAction);

			part.EndTriggers.Add(new Trigger() {
				Name = Types.ActionFinished.ToString(),
				Param = "NetAction",
			});

			return part;
		}
	}
}
