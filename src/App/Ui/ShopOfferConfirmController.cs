/*
 * Runs a confirmation window for buying a card from a shop offer slot. Init fills the view, wires
 * Buy and Back, and builds a preview card showing the player's owned copy or a level 1 version of
 * the unit. Buy checks the soft and hard cost together; if the player can pay, it shows a loading
 * indicator and sends the purchase. OnBought then recomputes the slot's next price, refreshes the
 * card and cost label, reports the result and hides the indicator. If the player cannot pay, Buy
 * offers to close the window and open the shop.
 */
using System;
using UnityEngine;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Usr.Data;
using App.Usr;
using App.Net.Api;
using App.Db;
using App.Ui;

namespace App.Ui
{
     public class ShopOfferConfirmController : WindowController 
    {
        [SerializeField]
        private GameObject unitCardRes;

        public CardController CardCntr{get;private set;}

        private ShopOfferConfirmView shopOfferView;
        private ShopOfferConfirmParams shopOfferData;

        /// <summary>
        /// Input passed through Init's param. ID is used as the key into the user's cards and unit
        /// data, and also as the offer's prototype id.
        /// </summary>
        public class ShopOfferConfirmParams
        {
            public string Name;
            public string Description;
            public string ID;
            public int SlotId;
            public int CostSC;
            public int CostHC;
            public Action<string,int,int,int> OnBuyCompleted;
        }
	
        public override void Init(object param)
        {           
            shopOfferData = param as ShopOfferConfirmParams;

            shopOfferView = View as ShopOfferConfirmView;
			shopOfferView.Init(shopOfferData,Context);
            shopOfferView.BtnBuy.onClick.AddListener(Buy);

            CreateUnitCard();

            shopOfferView.BtnBack.BackKeyClick = true;
            shopOfferView.BtnBack.InjectUiContext(Context);
            shopOfferView.BtnBack.onClick.AddListener(() =>
            {
                Context.WindowManager.CloseWindow(Name);
            });
        }

        private void CreateUnitCard()
        {
            GameObject cardGo = Instantiate(unitCardRes);

            // Removes the prefab's DragComponent from the preview card before it is set up.
            Destroy(cardGo.GetComponent<DragComponent>());

            CardCntr = cardGo.GetComponent<CardController>();
            CardCntr.Init();

            // Selecting the preview only opens its "default_info" detail.
            CardCntr.SelectAction = (x) =>
            {
                CardCntr.ShowDetail("default_info");
            };

            (CardCntr.View.CardGlowGo.GetComponent<Animator>()).enabled = false;

            CardCntr.View.UpgradeBtn.gameObject.SetActive(false);
            CardCntr.View.LevelBarImg.gameObject.SetActive(false);

            shopOfferView.AddUnitCard(cardGo);

            RefreshCard();
        }

        private void RefreshCard()
        {          
            // An owned card shows the player's own copy with its counter bar and no glow. An
            // unowned unit gets fresh level 1 info, with the glow on and the counter hidden.
            if(Context.User.Cards.ContainsKey(shopOfferData.ID))
            {
                var userCard = Context.User.Cards[shopOfferData.ID];

                CardCntr.CardCounterBar.CanPlayLvlUpFade = false;
                BaseCardContentLoader.FillCard(userCard,CardCntr);
                CardCntr.CardCounterBar.Show();

                CardCntr.View.CardGlowGo.SetActive(false);
            }
            else
            {
                CardInfo info = BaseCardContentLoader.CreateUnitInfo(Context.User.Data.Units[shopOfferData.ID], 1);

                BaseCardContentLoader.FillCard(info, CardCntr);

                CardCntr.View.CardGlowGo.SetActive(true);
                CardCntr.CardCounterBar.Hide();
            }

            // Passes null for the attack and hp upgrades in the detail panel in both branches.
            CardCntr.Detail.DetailInfo.SetUpgrade("attack",null);
            CardCntr.Detail.DetailInfo.SetUpgrade("hp",null);
        }
        
        private void Buy()
        {
            Cost cost = new Cost();
            cost.Soft = shopOfferData.CostSC;
            cost.Hard = shopOfferData.CostHC;

            // Both currencies go into a single check.
            if(Context.User.CanPay(cost))
            {
                Root.Instance.UiManager.ShowNetActionLoading(false);

                Context.User.Actions.BuyCardsOffer(shopOfferData.ID,shopOfferData.SlotId, (r) =>
                {
                    OnBought();
                });
            }
            else
            {
                UiMessageBox.OpenNotEnoughResources(cost,()=>
                {
                    Context.WindowManager.CloseWindow(base.name);

                    // The shop opens on the gems category whenever any hard cost is part of the
                    // price, otherwise on coins.
                    string category = cost.Hard > 0 ? ShopContentLoader.GemsCategory : ShopContentLoader.CoinsCategory;
                    HudHelper.OpenShop(category);
                });
            }
        }

        private void OnBought()
        {
            // Finds the first offer whose prototype id matches. Its index in CardOffers is also
            // used to index CardOfferPurchases.
            Offers.CardOfferData card = Root.Instance.Session.User.Offers.CardOffers.Find(x => (x.PrototypeId == shopOfferData.ID));
            int slotPurchases = Root.Instance.Session.User.Offers.CardOfferPurchases[Root.Instance.Session.User.Offers.CardOffers.IndexOf(card)];

            // New prices come from Offers.GetPrice with each base cost and the slot's purchase
            // count. They replace the stored costs, so a further Buy charges them.
            int sCost = Offers.GetPrice(card.BaseSCCost,slotPurchases,1);
            int hCost = Offers.GetPrice(card.BaseHCCost,slotPurchases,1);

            shopOfferData.CostSC = sCost;
            shopOfferData.CostHC = hCost;

            RefreshCard();

            if(sCost > 0)
            {
                shopOfferView.SetSoftCost(sCost);
            }

            if(hCost > 0)
            {
                shopOfferView.SetHardCost(hCost);
            }
               
            if(shopOfferData.OnBuyCompleted != null)
            {
                shopOfferData.OnBuyCompleted(shopOfferData.ID, slotPurchases, sCost, hCost);
            }
               
            Root.Instance.UiManager.HideNetActionLoading();
        }
    }
}
