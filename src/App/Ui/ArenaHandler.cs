/*
 * Reacts to user actions in the arena window and to global UI events. The constructor registers
 * OnEventReceived, and UnRegister removes it unless the app is quitting. Starting a battle or a
 * revenge checks the cost first: an affordable action opens the versus window, and an unaffordable
 * one falls back to a stamina prompt or a shop offer. A leaderboard response is turned into rows
 * through the controller's loader, a claimed quest opens the chest window, and a player name
 * change updates the selected leaderboard row.
 */
using App.Db;
using App.Net.Api;
using App.Usr.Data;
using App.Usr.Data.Inbox;
using Dbg;
using Lib.Ui;
using Lib.Ui.Comp;
using Lib.Ui.Evt;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ArenaHandler
    {
        private ArenaContentController controller;

        public ArenaHandler(ArenaContentController arenaContentController)
        {
            controller = arenaContentController;
            Lib.Ui.Evt.Event.Register(OnEventReceived);
        }

        public void UnRegister()
        {
            if (!Root.IsQuitting)
            {
                Lib.Ui.Evt.Event.Unregister(OnEventReceived);
            }
        }

        public void OnClose()
        {
            Root.Instance.UiManager.WindowManager.CloseWindow(controller.Name);
        }

        public void OnClaimQuest(ClaimQuestRewardResponse resp, QuestDefinition questDef, List<string> ownedUnits)
        {
            Root.Instance.UiManager.HideNetActionLoading();
            var data = new Ui.Data.ChestData();
            data.Drops = resp.Reward.Units;
            data.SC = resp.Reward.Soft;
            data.HC = resp.Reward.Hard;
            data.Trophies = resp.Reward.Trophies;
            // The reward is packed into ChestData and pushed under the ChestData key before the
            // chest window opens with the owned unit list.
            data.ChestId = Root.Instance.Session.User.Data.Chests[questDef.RewardChest].ChestType;
            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ChestData, data);
            Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.WinChestWindow, new WinChestController.ChestParams() { OwnedUnits = ownedUnits });
        }
        public void OnStartBattle()
        {
            Cost cost = controller.GetBattleCost();
            // When the user cannot pay, the stamina prompt is shown with OnStartBattle as its
            // callback, so the start is tried again.
            if (Root.Instance.Session.User.CanPay(cost)) 
            {
                Root.Instance.UiManager.ShowNetActionLoading();
                // The loading indicator stays up until the candidate arrives and the versus window
                // is open.
                Root.Instance.Session.User.Actions.GetPvpCandidate(controller.Arena, false, (resp) =>
                {
                    Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.VersusWindow, new VersusWindowController.Params() { Opponent = resp.Candidate, Arena = controller.Arena });
                    Root.Instance.UiManager.HideNetActionLoading();
                });
            }
            else
            {
                HudHelper.OnStaminaClick(Root.Instance.Session.User, "STR_NOT_ENOUGH_STAMINA", OnStartBattle);
            }
        }

        public void OnRevenge(Cost cost, AttackedMessage rec)
		{
            if (Root.Instance.Session.User.CanPay(cost))
            {
				// Revenge is set for a defender and Retry for an attacker, matching the text
				// chosen in FillArenaBattleLogItem.
				Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.VersusWindow, new VersusWindowController.Params() { Arena = rec.Arena, Opponent = rec.Enemy, MessageId = rec.Id, Revenge = !rec.Attacker, Retry = rec.Attacker });
            }
            else
			{
				// Confirming the shortage closes every window and opens the gems shop.
				UiMessageBox.OpenNotEnoughResources(cost, () => 
                {
					Root.Instance.UiManager.WindowManager.CloseAllWindows();
					HudHelper.OpenShop(ShopContentLoader.GemsCategory);
				});
			}
		}
		
		public void OnGetLeaderboardsResponse(GetLeaderboardResponse resp)
        {
            // Rank is the 1-based record index, and a row is marked selected when the record id is
            // the current user's id.
            for (int i = 0; i < resp.Records.Count; i++)
            {
                ArenaLeaderboardItem item = controller.Loader.CreateArenaLeaderBoardItem();
                controller.Loader.FillArenaLeaderboardItem(item, i + 1, resp.Records[i]);
                controller.AddLeaderboardItem(item, resp.Records[i].Id == Root.Instance.Session.User.Id);
            }
        }

        #region Event Handlers
        public void OnCardDetailChanged(CardController cardContoller, bool open)
        {
            // Fight list scrolling is disabled while a card detail is open.
            controller.View.FightsContentTr.GetComponentInParent<ScrollRect>().enabled = !open;
        }
        #endregion

        private void OnEventReceived(Lib.Ui.Evt.Event evt)
        {
            if (evt.Type == Types.PlayerNameChanged)
            {
                var items = controller.GetLeaderboardItems();
                // The selected row is the user's own, set in OnGetLeaderboardsResponse, so the new
                // name replaces only that row's text.
                int index = Array.FindIndex(items, x => x.Selected == true);
                if (index != -1)
                {
                    items[index].NameTxt.text = evt.Param;
                }
            }
        }
    }
}
