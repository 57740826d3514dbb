/*
 * Shows a free-chest notification on the map and handles claiming it. At Init, it searches the
 * ChestShop store items for the configured free chest id and adds a notification item only if the
 * user has no FreeChest timed lock. A click records the owned card ids and sends a buy request for
 * one chest. The response becomes ChestData, which is pushed to persistent data. The chest reward
 * window then opens with the recorded card list, and the notification is removed.
 */
namespace App.Ui {
	using UnityEngine;
	using System.Collections.Generic;
	using System;
	using System.Linq;
	
	using Lib.Ui;
	using Lib.Ui.Comp;
	using App.Net.Api;

	public class MapNotifController : Controller {

		private List <string> ownedUnits;

		private GameObject chestNotifRes;

		private MapNotifView view;

		public override void Init () {
			this.view = GetComponent <MapNotifView> ();
			CreateChestNotif();
		}

		private void CreateChestNotif() {
			var chest = Context.User.Data.StoreItems["ChestShop"].Find(
				x => x.Value.Equals(Context.User.Data.Globals.FreeChestId)
					&& Context.User.TimedLocks.Find(y => y.EffectType.Equals("FreeChest")) == null);
			if (chest != null) {
				if (this.chestNotifRes == null) {
					this.chestNotifRes = Context.ResourceManager.LoadPrefab("Prefabs/Ui/Components/Menu/MapScene/MapChestNotifItem");
				}
				var item = Instantiate(this.chestNotifRes);
				item.name = "ChestNotifItem";

				var itemCntr = item.GetComponent<MapNotifItemController>();
				itemCntr.InjectUiContext(Context);
				itemCntr.Init(MapNotifItemController.MapNotifType.CHEST, OnChestNotifClick, null, chest.Value);
				this.view.AddNotif(item);
			}
		}

		private void OnChestNotifClick(string param) {
			Root.Instance.UiManager.ShowNetActionLoading();
			// The card ids are copied into a new list before the buy request is sent, and this
			// copy is what the chest window receives.
			this.ownedUnits = new List<string>(Context.User.Cards.Keys);
			Context.User.Actions.BuyShopChest(param, 1, "ChestShop", OnFreeChestsResponse);
		}

		private void OnFreeChestsResponse(BuyShopChestResponse resp) {
			Root.Instance.UiManager.HideNetActionLoading();

			var data = new Data.ChestData();
			// Units with the same key across rewards are merged by summing. For example, two rewards
			// that both give the same unit add their amounts together.
			data.Drops = resp.Rewards.SelectMany(x => x.Units)
				.GroupBy(x => x.Key)
				.ToDictionary(g => g.Key, g => g.Sum(y => y.Value));
			data.ChestId = "wooden";
			// SC and HC are totals over all rewards: each reward's Soft adds to SC and each Hard
			// adds to HC.
			resp.Rewards.ForEach(x => data.SC += x.Soft);
			resp.Rewards.ForEach(x => data.HC += x.Hard);

			Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ChestData, data, true);
			Context.WindowManager.OpenWindow(RCUiConfig.Window.WinChestWindow,
				new WinChestController.ChestParams { OwnedUnits = this.ownedUnits }, false
			);
			this.view.RemoveNotif("ChestNotifItem");
		}		


	}
}
