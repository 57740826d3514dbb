/*
 * Builds one shop category, either coins or chests, from the user's store item data, and sends
 * each card's buy click into the matching purchase flow. Init looks up the items under the
 * category key and creates a card for each one. It fills the card data according to the category,
 * wires the buy button to Buy and adds the card to the view, then sorts the cards by Order. Buy
 * picks the flow from the card type and whether the ID is the configured free item: a free claim
 * goes straight to a server action, a paid chest opens a confirm window, and paid coins open a
 * question window. A free chest claim leaves the card in boughtItem and a copy of the owned unit
 * keys in ownedUnits, and OnBuyShopChestsResponse reads both when the server answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Ui.Data;
using Lib.Anal;
using UnityEngine;

namespace App.Ui
{
    /// <summary>
    /// Represents controller for shop category of store items
    /// </summary>
    public class ShopCategoryController : Lib.Ui.Controller
    {
        private ShopCategoryView view;
        /// <summary>
        /// Category key passed to Init. "CoinShop" and "ChestShop" decide the title, the card
        /// fields and the item type.
        /// </summary>
        private string shopId;

        /// <summary>
        /// Holds the card whose free chest is being claimed, from the BuyShopChest call until its
        /// response, which refreshes the card and then sets this back to null.
        /// </summary>
        private ShopCardController boughtItem;
        /// <summary>
        /// Copied from the keys of User.Cards just before the free chest request is sent, then
        /// handed unchanged to the WinChest window when the response arrives.
        /// </summary>
        private List<string> ownedUnits;                        // list of units owned by player, used for WinChest popup

        /// <summary>
        /// Initializes shop category and creates all items in this category
        /// </summary>
        public void Init(string shopCategory, GameObject shopItemRes)
        {
            this.view = GetComponent<ShopCategoryView>();
            this.shopId = shopCategory;
            // Every key other than "CoinShop", including "ChestShop", gets the general shop title.
            string titleLocalization = this.shopId.Equals("CoinShop") ? "STR_SHOP_NAME_COINSHOP" : "STR_SHOP_NAME_GENERALSHOP";
            this.view.Init(this.Context.TextManager.GetText(titleLocalization));

            var items = this.Context.User.Data.StoreItems[shopCategory];

            // Collected only so SortItems can reorder the finished cards. The list is not kept
            // after Init.
            var itemsCntr = new List<ShopCardController>();

            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];

                var card = Instantiate(shopItemRes);
                // The card object takes the item's Value as its name, and the same Value becomes
                // the card data ID below.
                card.name = item.Value;

                var itemCntr = card.GetComponent<ShopCardController>();

                string name = string.Empty;
                string iconPath = string.Empty;
                string desc = string.Empty;
                string chestId = string.Empty;
                // The defaults describe a coin card. A category that is neither "CoinShop" nor
                // "ChestShop" still gets a COIN card with an empty name, icon and description.
                ShopCardController.ShopItemData.ItemType type = ShopCardController.ShopItemData.ItemType.COIN;

                if (this.shopId.Equals("CoinShop"))
                {
                    // For example, Amount 500 gives "500 " followed by the localized coins text.
                    name = item.Amount.ToString() + " " + this.Context.TextManager.GetText("STR_COINS");
                    iconPath = "Sprites/Shop/" + item.IconName;
                }
                else if (this.shopId.Equals("ChestShop"))
                {
                    type = ShopCardController.ShopItemData.ItemType.CHEST;
                    var chestDef = this.Context.User.Data.Chests[item.Value];

                    // The icon name must contain at least one '_', because the second part is read
                    // as the chest ID. For example, "chest_gold" yields "gold".
                    var chestTypeIcon = item.IconName.Split('_');
                    chestId = chestTypeIcon[1];
                    iconPath = "Sprites/Icons/" + item.IconName;
                    name = this.Context.TextManager.GetText(chestDef.Name);
                    // The localized description has its "value" placeholder replaced with the item
                    // amount.
                    desc = this.Context.TextManager.GetText(chestDef.Description, "value", item.Amount.ToString());
                }

                var shopCardData = new ShopCardController.ShopItemData
                {
                    Type = type,
                    ID = item.Value,
                    Name = name,
                    Description = desc,
                    HC = item.HC,
                    SC = item.SC,
                    ShopID = this.shopId,
                    ChestID = chestId,
                    SpritePath = iconPath,
                    Order = item.Order
                };

                itemCntr.InjectUiContext(this.Context);
                itemCntr.Init(shopCardData, item);

                // set buy action on button
                itemCntr.View.BtnBuy.onClick.AddListener(
                    () =>
                {
                    // itemCntr is declared inside the loop, so each listener captures its own card
                    // rather than the last card created.
                    Buy(itemCntr);
                });

                // Backgrounds alternate: i = 0 gives 1 % 2 = 1 (false), and i = 1 gives 2 % 2 = 0
                // (true).
                itemCntr.SetWholeBG((i + 1) % 2 == 0);

                this.view.AddShopCard(card);

                itemsCntr.Add(itemCntr);
            }

            // Sorting runs after every card has been parented to the grid, so the sibling indices
            // set in SortItems place them in Order.
            SortItems(itemsCntr);
        }

        /// <summary>
        /// User want to buy item. Purchsing can be open in popup window or it goes directly, if its free item.
        /// </summary>
        public void Buy(ShopCardController shopCard)
        {
            // Tracked on every click before any branching, including clicks that lead to no
            // action, such as a free item that is currently not free.
            AnalyticsManager.Instance.Track(
                "shop_item_clicked",
                new Dictionary<string, object>
                {
                    { "id", shopCard.Data.ID },
                    { "price", shopCard.Data.Price },
                    { "free", shopCard.Data.IsFree },
                    { "shopid", shopCard.Data.ShopID },
                    { "soft", shopCard.Data.SC },
                    { "hard", shopCard.Data.HC }
                });

            // Computed for every click, but only the paid coin branch uses it.
            var cost = this.Context.User.Data.Utils.GetStoreItemCost(shopCard.StoreItem);

            if (shopCard.Data.Type == ShopCardController.ShopItemData.ItemType.CHEST)
            {
                if (shopCard.Data.ID.Equals(this.Context.User.Data.Globals.FreeChestId))
                {
                    // When the free chest is not currently free, the click does nothing beyond the
                    // analytics event.
                    if (shopCard.Data.IsFree)
                    {
                        // The loading indicator shown here is hidden in OnBuyShopChestsResponse.
                        Root.Instance.UiManager.ShowNetActionLoading(false);
                        // Must be set before the request is sent, because the response handler
                        // reads it.
                        this.boughtItem = shopCard;

                        this.ownedUnits = new List<string>(this.Context.User.Cards.Keys);
                        this.Context.User.Actions.BuyShopChest(shopCard.StoreItem.Value, shopCard.StoreItem.Amount, "ChestShop", this.OnBuyShopChestsResponse);

                        Tut.Tutorial tutorial = Root.Instance.UiManager.Tutorial;
                        if (tutorial != null)
                        {
                            // Claiming the free chest completes the "FreeChest" tutorial part, if
                            // a tutorial exists.
                            tutorial.FinishTutorialPart("FreeChest");
                        }
                    }
                }
                else
                {
                    // The confirmation window receives everything it needs to show and buy the
                    // chest. Nothing is bought in this method.
                    ShopBuyConfirmController.ShopBuyConfirmParams buyConfirmationParams =
                        new ShopBuyConfirmController.ShopBuyConfirmParams();
                    buyConfirmationParams.Name = shopCard.Data.Name;
                    buyConfirmationParams.Description = shopCard.Data.Description;
                    buyConfirmationParams.ShopID = shopCard.Data.ShopID;
                    buyConfirmationParams.StoreItem = shopCard.StoreItem;
                    buyConfirmationParams.IconPath = shopCard.Data.SpritePath;
                    buyConfirmationParams.ChestID = shopCard.Data.ChestID;

                    this.Context.WindowManager.OpenWindow("ShopBuyConfirmWindow", buyConfirmationParams);
                }
            }
            else if (shopCard.Data.Type == ShopCardController.ShopItemData.ItemType.COIN)
            {
                if (shopCard.Data.ID.Equals(this.Context.User.Data.Globals.FreeCoinsId))
                {
                    if (shopCard.Data.IsFree)
                    {
                        Root.Instance.UiManager.ShowNetActionLoading(false);
                        // On response, the card is refreshed, the loading indicator is hidden and
                        // the claimed event fires, in that order.
                        this.Context.User.Actions.BuyCoins(shopCard.StoreItem.Amount,
                            (resp) =>
                            {
                                shopCard.Refresh();
                                Root.Instance.UiManager.HideNetActionLoading();

                                this.Context.User.Events.FireFreeShopItemClaimed();
                            });
                    }
                }
                else
                {
                    // No coins are bought here. The question window receives the amount as text in
                    // Sparam1, under the Q_SHOP_BUY_COINS ID.
                    if (this.Context.User.CanPay(cost))
                    {
                        QuestionController.QuestionParams questionParams = new QuestionController.QuestionParams();
                        questionParams.ID = QuestionDefs.QuestionID.Q_SHOP_BUY_COINS;
                        questionParams.LblQuestion = this.Context.TextManager.GetText("STR_QUESTION_SHOP_BUY", "itemName", shopCard.Data.Name);
                        questionParams.Sparam1 = shopCard.StoreItem.Amount.ToString();
                        
                        this.Context.WindowManager.OpenWindow("QuestionWindow", questionParams);
                    }
                    else
                    {
                        // When the player cannot pay, a not-enough-resources message for the same
                        // cost opens instead.
                        UiMessageBox.OpenNotEnoughResources(cost);
                    }
                }
            }
        }

        // sort items by their order
        public static void SortItems(List<ShopCardController> itemsCntr)
        {
            // Sorts ascending by Order. List.Sort is not stable, so cards with equal Order may end
            // up in either order. For example, Orders 3, 1, 2 become 1, 2, 3.
            itemsCntr.Sort((x, y) =>
                {
                    if (x.Data.Order > y.Data.Order)
                    {
                        return 1;
                    }
                    else if (x.Data.Order == y.Data.Order)
                    {
                        return 0;
                    }

                    return -1;
                }
            );

            for (var i = 0; i < itemsCntr.Count; i++)
            {
                // Sets each sorted card's position among its siblings, so the grid shows them in
                // list order. This works only because all the cards share one parent grid.
                itemsCntr[i].transform.SetSiblingIndex(i);
            }
        }

        private void OnBuyShopChestsResponse(App.Net.Api.BuyShopChestResponse resp)
        {
            // Hides the loading indicator that Buy showed before sending the free chest request.
            Root.Instance.UiManager.HideNetActionLoading();

            var result = new ChestData();
            // Units with the same key across rewards are merged by summing.
            result.Drops = resp.Rewards.SelectMany(x => x.Units).GroupBy(x => x.Key).ToDictionary(g => g.Key, g => g.Sum(y => y.Value));
            // Reads the card stored by Buy, so this handler relies on boughtItem still being set
            // when the response arrives.
            result.ChestId = this.boughtItem.Data.ChestID;

            // Soft and hard currency are summed across all rewards. For example, rewards with Soft
            // 50 and 30 give SC 80.
            resp.Rewards.ForEach(x => result.SC += x.Soft);
            resp.Rewards.ForEach(x => result.HC += x.Hard);

            // The chest data is pushed to persistent storage before the WinChest window opens.
            Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ChestData, result, true);
            this.Context.WindowManager.OpenWindow(RCUiConfig.Window.WinChestWindow,
                new WinChestController.ChestParams()
                {
                    OwnedUnits = this.ownedUnits
                });

            this.boughtItem.Refresh();
            // Cleared after the refresh so the next free chest claim starts from an empty slot.
            this.boughtItem = null;

            this.Context.User.Events.FireFreeShopItemClaimed();
        }
    }
}
