/*
 * Shows the session's card offers as shop cards under a special-deals title with a countdown. Init
 * finds the view and builds one card per offer; Refresh reruns the same pass, reusing existing
 * cards by index. Buying the first card, the free one, goes straight to the server. The other
 * cards open a confirm window, whose completion calls OnBought to update that card's prices.
 * Update redraws the title and the first card's timer once a second and rebuilds the cards when
 * the day-long period runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lib.Ui;
using UnityEngine.UI;
using UnityEngine;

namespace App.Ui
{
	public class ShopOffersController : Controller
    {
        public ShopCategoryView View { get; private set; }

        /// <summary>
        /// Card controllers in offer order; index i matches CardOffers[i] and
        /// CardOfferPurchases[i].
        /// </summary>
        List<ShopCardOfferController> shopItemCntrs;
        /// <summary>
        /// Time.time at which Update next redraws the countdown. Starting at 0 makes the first
        /// frame after time zero redraw at once.
        /// </summary>
        private float refreshCoundownTimer;
        private string title;
        private GameObject shopCardRes;

        public ShopOffersController()
        {
        }

        /// <summary>
        /// Must run before Update, which uses View, the card list and the first card.
        /// </summary>
        public void Init(GameObject shopCardRes)
        {
            this.shopCardRes = shopCardRes;
            View = GetComponent<ShopCategoryView>();
            shopItemCntrs = new List<ShopCardOfferController>();

            title = Context.TextManager.GetText("STR_SPECIAL_DEALS");

            View.Init(title);

            CreateShopItems();
        }

        public void Refresh()
        {
            CreateShopItems();
        }

        private void CreateShopItems()
        {
            for (int i = 0; i < Root.Instance.Session.User.Offers.CardOffers.Count; i++)
            {
                App.Usr.Data.Offers.CardOfferData offer = Root.Instance.Session.User.Offers.CardOffers[i];
                int alreadyBought = Root.Instance.Session.User.Offers.CardOfferPurchases[i];

                // Cards the user doesn't own are named as 1 star.
                int stars = 1;
                if (Context.User.Cards.ContainsKey(offer.PrototypeId))
                    stars = Context.User.Cards[offer.PrototypeId].Stars;

                string name = TextUtils.GetUnitName(Context.User.Data.Units[offer.PrototypeId].Name, stars, Context.TextManager);
                ShopCardController.ShopItemData itemData = new ShopCardController.ShopItemData()
                {
                    Type = ShopCardController.ShopItemData.ItemType.HERO,
                    ID = offer.PrototypeId,
                    Name = name,
                    Order = i,
                    SC = App.Usr.Data.Offers.GetPrice(offer.BaseSCCost, alreadyBought, 1),
                    HC = App.Usr.Data.Offers.GetPrice(offer.BaseHCCost, alreadyBought, 1),
                    SpritePath = offer.PrototypeId
                };

                ShopCardOfferController item;
                // An existing card is re-initialised in place. Its buy listener was bound when the
                // card was created and still points at the same controller, so it acts on the new
                // data.
                if (i < shopItemCntrs.Count)
                {
                    item = shopItemCntrs[i];
                    // The first offer is the free one, and its object is named FreeOfferCard.
                    // Other cards take the prototype id, and each buy button is named after its
                    // object.
                    item.name = i == 0 ? "FreeOfferCard" : offer.PrototypeId;
                    item.Init(itemData, i == 0, alreadyBought);

                    item.View.BtnBuy.SetName("Btn_" + item.name);
                }
                else
                {
                    GameObject newObj = GameObject.Instantiate(shopCardRes);
                    newObj.name = i == 0 ? "FreeOfferCard" : offer.PrototypeId;
                    ShopCardOfferController itemCntr = newObj.GetComponent<ShopCardOfferController>();
                    itemCntr.InjectUiContext(Context);

                    itemCntr.Init(itemData, i == 0, alreadyBought);
                    itemCntr.View.BtnBuy.SetName("Btn_" + newObj.name);
                    // The delegate captures this card's controller, so a click buys the card it
                    // belongs to.
                    itemCntr.View.BtnBuy.onClick.AddListener(delegate
                    {
                        Buy(itemCntr); 
                    });

                    // (i + 1) % 2 == 0 holds for i = 1, 3, 5 and so on, so every second card gets
                    // the whole background.
                    itemCntr.SetWholeBG((i + 1) % 2 == 0);

                    shopItemCntrs.Add(itemCntr);
                    View.AddShopCard(newObj);
                }
            }
        }

        private void Buy(ShopCardOfferController cardItem)
        {
            // Free claims skip the confirm window. A net-loading overlay shows and BuyCardsOffer
            // is sent with 0. When the reply arrives, the card is refreshed as bought once, the
            // overlay is hidden and the free-claim event fires.
            if (cardItem.Data.IsFree)
            {
                Root.Instance.UiManager.ShowNetActionLoading(false);
                Context.User.Actions.BuyCardsOffer(cardItem.Data.ID, 0, delegate(App.Net.Api.EmptyResponse resp)
                {
                    cardItem.Refresh(1); 
                    Root.Instance.UiManager.HideNetActionLoading();

                    Context.User.Events.FireFreeShopItemClaimed();
                });
            }
            else
            {
                // Paid offers open the confirm window with the card's current prices and slot; its
                // OnBuyCompleted calls OnBought with the new purchase count and prices.
                ShopOfferConfirmController.ShopOfferConfirmParams parms = new ShopOfferConfirmController.ShopOfferConfirmParams()
                {
                    Name = cardItem.Data.Name,
                    Description = Context.TextManager.GetText("STR_QUESTION_BUY_HERO", "heroCount", "1", "heroName", cardItem.Data.Name),
                    ID = cardItem.Data.ID,
                    SlotId = cardItem.Data.Order,
                    CostSC = cardItem.Data.SC,
                    CostHC = cardItem.Data.HC,
                    OnBuyCompleted = OnBought,
                };
                Context.WindowManager.OpenWindow(RCUiConfig.Window.ShopOfferConfirmWindow, parms, true);
            }
        }
			
        private void OnBought(string offerID, int alreadyBought, int costSC, int costHC)
        {
            // Matches on offer ID, which is set to the prototype id, so if two offers share a
            // prototype the first card found is the one updated.
            ShopCardOfferController cardCntr = shopItemCntrs.Find(x => x.Data.ID.Equals(offerID));
            cardCntr.Data.SC = costSC;
            cardCntr.Data.HC = costHC;
            cardCntr.Refresh(alreadyBought);
        }

        /// <summary>
        /// Rebuilds the data only for cards that already exist; it creates no new cards.
        /// </summary>
        private void RefreshCards()
        {
            for (int i = 0; i < Root.Instance.Session.User.Offers.CardOffers.Count; i++)
            {
                if (i < shopItemCntrs.Count)
                {
                    App.Usr.Data.Offers.CardOfferData offer = Root.Instance.Session.User.Offers.CardOffers[i];
                    int alreadyBought = Root.Instance.Session.User.Offers.CardOfferPurchases[i];
                    string name = Context.TextManager.GetText(Context.User.Data.Units[offer.PrototypeId].Name);

                    ShopCardOfferController item = shopItemCntrs[i];

                    item.name = offer.PrototypeId;
                    ShopCardController.ShopItemData itemData = new ShopCardController.ShopItemData()
                    {
                        Type = ShopCardController.ShopItemData.ItemType.HERO,
                        ID = item.name,
                        Name = name,
                        Order = i,
                        SC = App.Usr.Data.Offers.GetPrice(offer.BaseSCCost, alreadyBought, 1),
                        HC = App.Usr.Data.Offers.GetPrice(offer.BaseHCCost, alreadyBought, 1),
                        SpritePath = offer.PrototypeId
                    };

                    item.Init(itemData, i == 0, alreadyBought);

                    item.View.BtnBuy.SetName("Btn_" + item.name);
                }
            }
        }

        /// <summary>
        /// Redraws at most once per second of Time.time. Example: offers regenerated 23 hours ago
        /// give an elapsed time of 82800 s and a countdown of 3600 s, which CLASSIC mode shows as
        /// one hour and zero minutes.
        /// </summary>
        void Update()
        {
            var t = Time.time;
            if (t > refreshCoundownTimer)
            {
                var freePeriod = 24 * 60 * 60;
                // RegenerationTimestamp is in milliseconds and GetElapsedTime works in seconds,
                // hence the division by 1000.
                long elapsedTime = TimeUtils.GetElapsedTime(Root.Instance.Session.User.Offers.RegenerationTimestamp / 1000);
                long countdown = freePeriod - elapsedTime;

                var timeLeft = TimeUtils.GetTimeLeft(countdown, TimeUtils.TimeMode.CLASSIC);
                View.SetTitle(title + ": " + timeLeft);

                shopItemCntrs[0].UpdateTimer(timeLeft);

                refreshCoundownTimer = t + 1;

                // Once the period is over, the cards are rebuilt from the session's current offers
                // and purchase counts.
                if (countdown <= 0)
                {
                    RefreshCards();
                }
            }
        }
    }
}
