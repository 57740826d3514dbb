/*
 * Confirms the purchase of a paid shop chest. Init shows the given name, description and icon and
 * wires Buy and Back. Buy checks the cost, takes a snapshot of the owned units and sends
 * BuyShopChest. The response handler merges all rewards into one ChestData, stores it in
 * persistent data and replaces this window with the chest reveal window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Db;
using App.Ui.Data;

namespace App.Ui
{
    /// <summary>
    /// "ShopBuyConfirmWindow": confirms the purchase of a paid shop chest, then opens the chest
    /// reveal like a free chest does.
    /// </summary>
    public class ShopBuyConfirmController : WindowController
    {
        public class ShopBuyConfirmParams
        {
            public string Name;
            public string Description;
            public string ShopID;
            public StoreItem StoreItem;
            public string IconPath;
            public string ChestID;
        }

        [SerializeField] private Text lblName;
        [SerializeField] private Text lblDescription;
        [SerializeField] private Image imgIcon;
        [SerializeField] private CButton btnBuy;
        [SerializeField] private CButton btnBack;

        /// <summary>
        /// Set by Init and read later by Buy and the response handler, which need the store item,
        /// the shop id and the chest id.
        /// </summary>
        private ShopBuyConfirmParams buyParams;
        private List<string> ownedUnits;

        public override void Init(object param)
        {
            buyParams = (ShopBuyConfirmParams)param;
            lblName.text = buyParams.Name;
            lblDescription.text = buyParams.Description;
            // The icon arrives later, and the null check covers the window having been destroyed
            // in the meantime.
            Root.Instance.AsyncFactory.Ui.GetShopItemIcon(buyParams.IconPath, (spr) => {
                if (imgIcon != null)
                    imgIcon.sprite = spr;
            }, imgIcon);
            btnBuy.onClick.AddListener(Buy);
            btnBack.onClick.AddListener(() => Context.WindowManager.CloseWindow(Name));
        }

        private void Buy()
        {
            // The price comes from the store item through the shared DB utilities, and nothing is
            // sent when the user cannot pay it.
            Cost cost = Context.User.Data.Utils.GetStoreItemCost(buyParams.StoreItem);
            if (!Context.User.CanPay(cost))
            {
                UiMessageBox.OpenNotEnoughResources(cost);
                return;
            }
            // The loading indicator stays up until OnBuyShopChestResponse hides it.
            Root.Instance.UiManager.ShowNetActionLoading(false);
            // Units owned before the purchase, so the chest window can tell the new ones.
            ownedUnits = new List<string>(Context.User.Cards.Keys);
            Context.User.Actions.BuyShopChest(buyParams.StoreItem.Value, buyParams.StoreItem.Amount, buyParams.ShopID, OnBuyShopChestResponse);
        }

        private void OnBuyShopChestResponse(Net.Api.BuyShopChestResponse resp)
        {
            Root.Instance.UiManager.HideNetActionLoading();

            var result = new ChestData();
            // Unit drops from all reward entries are merged by unit key and summed, e.g. {a:2} and
            // {a:1, b:3} give {a:3, b:3}.
            result.Drops = resp.Rewards.SelectMany(x => x.Units).GroupBy(x => x.Key).ToDictionary(g => g.Key, g => g.Sum(y => y.Value));
            result.ChestId = buyParams.ChestID;
            // Soft and hard currency are likewise totalled over every reward entry.
            resp.Rewards.ForEach(x => result.SC += x.Soft);
            resp.Rewards.ForEach(x => result.HC += x.Hard);

            // The chest data is stored before this window closes and before the chest window
            // opens.
            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ChestData, result, true);
            Context.WindowManager.CloseWindow(Name);
            Context.WindowManager.OpenWindow(RCUiConfig.Window.WinChestWindow,
                new WinChestController.ChestParams() { OwnedUnits = ownedUnits });
        }
    }
}
