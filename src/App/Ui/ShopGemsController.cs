/*
 * Builds the gem category from the server's store packages and the in-app store's product prices,
 * and runs gem purchases. Init, which Refresh calls again, shows loading and requests prices for
 * every package ID. On its first run it also adds the free package card and subscribes to the
 * store events. OnGetItems creates or reuses one card per priced gem pack, hides surplus cards,
 * asks for pending purchases and fires OnIAPitemsCreated. Buy disables all buttons and starts a
 * store purchase. OnBuy, also used for restored pending purchases, sends the receipt to the
 * server, and OnPurchaseServerResponse re-enables the buttons, consumes the purchase, thanks the
 * player and logs revenue. The free package goes through ClaimFreeGems instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lib.Anal;
using Lib.Iap;
using UnityEngine;
using App.Db;
using App.Net.Api;
using Facebook.Unity;
using App.Tut;

namespace App.Ui
{
    /// <summary>
    /// Represents controller for shop category of store items for gems, in-app purchase
    /// </summary>
    public class ShopGemsController : Lib.Ui.Controller
    {
        /// <summary>
        /// Package type values. "monthly" packs get no gem card and count as a subscription when
        /// bought, and the "free" pack gets the free claim card.
        /// </summary>
        public const string MonthlyPackageType = "monthly";
        public const string FreePackageType = "free";

        /// <summary>
        /// Fired after the store items are handled, on success or on error. The shop uses it to set
        /// its IAPLoaded flag.
        /// </summary>
        public System.Action OnIAPitemsCreated;
        public System.Action OnSubscriptionPurchase;
        
        private IAPManager iapManager;
        /// <summary>
        /// Index 0 holds the free package card when one was created, and the gem pack cards follow
        /// from index 1.
        /// </summary>
        private List<ShopCardController> shopItemCntrs;
        /// <summary>
        /// Filled by OnGetItems. GetProductPrice, OnBuy and the server response handler all look
        /// products up in this list.
        /// </summary>
        private List<IAPProduct> products;
        /// <summary>
        /// Guards one-time setup, so repeated Init calls from Refresh add no second free card and
        /// no duplicate store handlers.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// Created by each Buy call to disable all buttons, and used again to enable them after a
        /// store error or a server response.
        /// </summary>
        private EnableAllButtons enableAllButtonAction;
        private GameObject shopCardRes;

        // view elements
        [SerializeField] private GameObject netLoadingGo;

        public string PlatformId { get; private set; }
        public List<StorePackage> Packages { get; private set; }
        public ShopCategoryView View { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // Created in Awake so the list exists before Init adds the free card.
            shopItemCntrs = new List<ShopCardController>();
            View = GetComponent<ShopCategoryView>();
        }

        public void Init(GameObject shopCardRes)
        {
            this.shopCardRes = shopCardRes;
            View.Init(Context.TextManager.GetText("STR_SHOP_NAME_GEMSHOP"));
            // Hidden again in OnGetItems or OnGetItemsError, whichever the store answers with.
            netLoadingGo.SetActive(true);

            if (!isInitialized)
            {
                if (iapManager == null)
                {
                    // The store answers one callback object: the shop shares the IapController's manager.
                    iapManager = Root.Instance.IapController.IapManager;
                }

                // get prices from server packages
                Packages = Root.Instance.Session.User.Data.StorePackages["Android"];

                // Passed to ClaimFreeGems as the platform of the free claim.
                PlatformId = "Android";

                // create free gem package item
                CreateFreePackageItem();

                // Subscribed only on the first Init. Subscribing again would run each handler
                // twice per store event.
                AddIapCallbacks();
                iapManager.OnConsumePurchase += () => { };
            }

            // item product ids for item prices resquest from IAP
            var gemShopItemIds = new List<string>();

            // IDs of every package, including the monthly and free ones, are sent in the price
            // request.
            foreach (var package in Packages)
            {
                gemShopItemIds.Add(package.ID);
            }

            // load shop item prices from store
            iapManager.GetItems(gemShopItemIds);

            // analytics

            FB.LogAppEvent("open_gem_shop");
            AppsFlyer.trackRichEvent("open_gem_shop", new Dictionary<string, string>());

            // Set only after the first full run, so the setup branch above runs once per
            // controller.
            isInitialized = true;
        }

        public void Refresh()
        {
            // Refresh repeats Init with the same prefab, which re-requests prices and rebuilds or
            // reuses the cards.
            Init(shopCardRes);
        }

        /// <summary>
        /// The store handlers are detached while another purchase (a special pack) is in progress,
        /// so its results are not handled as gem purchases, and attached again afterwards.
        /// </summary>
        public void AddIapCallbacks()
        {
            iapManager.OnGetItems += OnGetItems;
            iapManager.OnBuy += OnBuy;
            iapManager.OnGetPendingPurchases += OnGetPendingPurchases;
            iapManager.OnGetItemsError += OnGetItemsError;
            iapManager.OnBuyError += OnBuyError;
        }

        /// <summary>
        /// Must mirror AddIapCallbacks exactly, so each handler added there is removed here.
        /// </summary>
        public void RemoveIapCallbacks()
        {
            iapManager.OnGetItems -= OnGetItems;
            iapManager.OnBuy -= OnBuy;
            iapManager.OnGetPendingPurchases -= OnGetPendingPurchases;
            iapManager.OnGetItemsError -= OnGetItemsError;
            iapManager.OnBuyError -= OnBuyError;
        }

        /// <summary>
        /// Returns the localized price of the matching product, or an empty string when no product
        /// has that ID.
        /// </summary>
        public string GetProductPrice(string id)
        {
            Lib.Iap.IAPProduct product = products.Find(x => x.productId.Equals(id));

            if (product != null)
            {
                return product.localizedPrice;
            }

            return string.Empty;
        }
        private void CreateFreePackageItem()
        {
            // Uses the first package whose type is "free". When there is none, no free card is
            // created.
            var package = Packages.Find(x => x.Type.Equals(FreePackageType));

            if (package != null)
            {
                string iconPath = "Sprites/Shop/" + package.IconName;

                var shopCardData = new ShopCardController.ShopItemData
                {
                    Type = ShopCardController.ShopItemData.ItemType.GEM, 
                    ID = package.ID,
                    StoreType = package.Type,
                    Name = package.GemAmount + " " + Context.TextManager.GetText("STR_GEMS"),
                    SpritePath = iconPath
                };

                var card = Instantiate(shopCardRes);
                card.name = shopCardData.ID;

                var itemCntr = card.GetComponent<ShopCardController>();

                itemCntr.InjectUiContext(Context);
                // The null store item marks gem cards, which come from store packages rather than
                // user store items.
                itemCntr.Init(shopCardData, null);
                // The buy button is named "Btn_" plus the package ID, as the gem pack cards are.
                itemCntr.View.BtnBuy.SetName("Btn_" + card.name);

                itemCntr.View.BtnBuy.onClick.AddListener(() => 
                {
                    ClaimFreeGems(itemCntr);
                });

                // The free card always gets the plain background, whereas gem pack cards
                // alternate.
                itemCntr.SetWholeBG(false);

                shopItemCntrs.Add(itemCntr);

                View.AddShopCard(card);
            }
        }

        /// <summary>
        /// Item request from store responded and items obtained. Create card for each item.
        /// </summary>
        private void OnGetItems(List<IAPProduct> products)
        {
            this.products = products;

            // Excludes the monthly and free types. For example, packages free, small, monthly,
            // large yield gemPacks small, large.
            var gemPacks = Packages.Where(x => !x.Type.Equals(MonthlyPackageType) && !x.Type.Equals(FreePackageType)).ToList();

            for (int i = 0; i < gemPacks.Count; i++)
            {
                // A pack that the store did not return gets no card in this pass.
                var product = products.Find(p => p.productId.Equals(gemPacks[i].ID));
                
                if (product == null)
                {
                    continue;
                }

                string iconPath = "Sprites/Shop/" + gemPacks[i].IconName;

                var shopCardData = new ShopCardController.ShopItemData
                {
                    Type = ShopCardController.ShopItemData.ItemType.GEM,
                    ID = gemPacks[i].ID,
                    StoreType = gemPacks[i].Type,
                    Name = product.title,
                    Price = product.localizedPrice,
                    SpritePath = iconPath
                };

                // Cards are matched by gemPacks index plus one, leaving index 0 to the free card.
                // On the first pass the list holds only the free card, so every pack creates a
                // card; on a Refresh with the same packs, index 0 reuses the card at 1.
                if (i + 1 < shopItemCntrs.Count)
                {
                    var card = shopItemCntrs[i + 1];

                    card.name = gemPacks[i].ID;
                    // A reused card keeps its original listener, which reads itemCntr.Data.ID at
                    // click time, so it buys the ID from this new data.
                    card.Init(shopCardData, null);
                    card.View.BtnBuy.SetName("Btn_" + shopCardData.ID);
                }
                else
                {
                    var card = Instantiate(shopCardRes);
                    card.name = shopCardData.ID;

                    var itemCntr = card.GetComponent<ShopCardController>();

                    itemCntr.InjectUiContext(Context);
                    itemCntr.Init(shopCardData, null);
                    itemCntr.View.BtnBuy.SetName("Btn_" + card.name);

                    itemCntr.View.BtnBuy.onClick.AddListener(() => 
                        {
                            // Reads the ID when the button is clicked, not when the listener is
                            // added.
                            Buy(itemCntr.Data.ID);
                        });
                    
                    // Even indices get the whole background: i = 0 true, i = 1 false.
                    itemCntr.SetWholeBG(i % 2 == 0);

                    shopItemCntrs.Add(itemCntr);

                    View.AddShopCard(card);
                }
            }

            // Hides cards beyond the current pack count. For example, 4 cards (free plus 3) and 2
            // gemPacks give i = 2, which hides the card at index 3.
            for (int i = gemPacks.Count; i < shopItemCntrs.Count - 1; i++)
            {
                shopItemCntrs[i + 1].gameObject.SetActive(false);
            }

            // for restoring purchases
            iapManager.GetPendingPurchases();

            // Fired whether or not any card was created, which releases the shop's wait to scroll.
            if (this.OnIAPitemsCreated != null)
            {
                OnIAPitemsCreated();
            }

            netLoadingGo.SetActive(false);
        }

        private void OnGetPendingPurchases(string platform, List<IAPProductPurchase> purchases)
        {
            // Each pending purchase is handled exactly like a new store purchase, including server
            // validation and consumption.
            purchases.ForEach(purchase =>
                {
                    OnBuy(platform, AndroidIAPManager.getProductId(purchase), purchase.purchaseData, purchase.signature);
                });
        }

        private void OnBuy(string platform, string productId, string purchaseData, string validationData)
        {
            // A product ID missing from the loaded list is ignored, so no server call or loading
            // indicator follows.
            Lib.Iap.IAPProduct product = products.Find(p => p.productId.Equals(productId));

            if (product != null)
            {
                Root.Instance.UiManager.ShowNetActionLoading(false);

                // The server receives the receipt data and the product's price fields. Its
                // response goes to OnPurchaseServerResponse with the same product ID and purchase
                // data.
                Context.User.Actions.Purchase(platform, purchaseData, validationData, product.priceInMicropennies, product.priceCurrencyCode, (resp) =>
                    {
                        OnPurchaseServerResponse(productId, purchaseData, resp);
                    });
            }
        }

        private void ClaimFreeGems(ShopCardController card)
        {
            Root.Instance.UiManager.ShowNetActionLoading(false);

            // The server claim uses the "FreeHCBundle" key and the platform stored in Init. The
            // card refreshes only after the response arrives.
            Context.User.Actions.ClaimFreeGems("FreeHCBundle", PlatformId,
                    (resp) =>
                            {
                                card.Refresh();
                                Root.Instance.UiManager.HideNetActionLoading();

                                this.Context.User.Events.FireFreeShopItemClaimed();
                            });
        }

        private void OnPurchaseServerResponse(string productId, string purchaseData, PurchaseResponse resp)
        {
            // Null when no Buy has run, as with a restored pending purchase, so the buttons are
            // left as they are.
            if (enableAllButtonAction != null)
            {
                enableAllButtonAction.SetEnabled(true);
                enableAllButtonAction.Perform();
            }

            Root.Instance.UiManager.HideNetActionLoading();

            // The purchase is consumed only after the server has answered.
            iapManager.ConsumePurchase(purchaseData);

            var product = products.Find(p => p.productId.Equals(productId));
            // The package is found by the same product ID. Its type picks the subscription or the
            // plain gem thank-you text.
            var package = Packages.Find(p => p.ID.Equals(productId));

            string thanksMsg = string.Empty;

            if (package.Type.Equals(MonthlyPackageType))
            {
                if (OnSubscriptionPurchase != null)
                {
                    // Only monthly packages fire the subscription callback, which the loader wires
                    // to the subscription controller.
                    OnSubscriptionPurchase();
                }

                thanksMsg = Context.TextManager.GetText("STR_CONFIRMATION_HC_SUBSCIPTION_BUY");
            }
            else
            {
                thanksMsg = Context.TextManager.GetText("STR_CONFIRMATION_HC_BUY");
            }

            UiMessageBox.OpenMessage(string.Empty, thanksMsg);

            FB.LogPurchase(float.Parse(product.priceInMicropennies) / 100000f, product.priceCurrencyCode,
                        new Dictionary<string, object>
                        {
                    { "id", productId },
                    { "gems", package.GemAmount },
                    { "type", package.Type }
                        });

            // appsflyer

            AppsFlyer.setCurrencyCode(product.priceCurrencyCode);

            // Reports the same product ID, currency, price computation and gem amount as the
            // purchase logged above.
            AppsFlyer.trackRichEvent("af_purchase", new Dictionary<string, string>
            {
                { "af_content_id", productId },
                { "af_revenue", (float.Parse(product.priceInMicropennies) / 100000f).ToString()},
                { "af_currency", product.priceCurrencyCode },
                { "af_quantity", package.GemAmount.ToString()},
                { "af_content_type", package.Type }
            });
        }

        /// <summary>
        /// Action of buy button click. Disables all buttons to be sure that no other touch is processed
        /// before purchase confirmation and shows android purchasing dialog.
        /// </summary>
        public void Buy(string itemID)
        {
            // make confirm only partial functionality
            enableAllButtonAction = new EnableAllButtons(false);
            // Every button stays disabled until OnBuyError or the server response enables them
            // again.
            enableAllButtonAction.Perform();

            // Passes the session user ID along with the product ID to the store purchase call.
            iapManager.Buy(itemID, Root.Instance.Session.UserId);
        }

        private void OnBuyError(int errorCode, string errorMessage)
        {
            // enable back all buttons if error responded
            enableAllButtonAction.SetEnabled(true);
            // Only the button state is restored. No message is shown for the error.
            enableAllButtonAction.Perform();
        }

        private void OnGetItemsError(int errorCode, string errorMessage)
        {
            // Clears loading exactly as a successful price response does, and still fires
            // OnIAPitemsCreated so the shop stops waiting.
            Root.Instance.UiManager.HideNetActionLoading();

            netLoadingGo.SetActive(false);

            if (this.OnIAPitemsCreated != null)
            {
                OnIAPitemsCreated();
            }
        }

        /// <summary>
        //  Dispose resources when controller destroyed
        /// </summary>
        void OnDestroy()
        {
            // Skipped while the app quits. Otherwise loading is hidden and the store handlers are
            // removed from the shared manager, so it stops calling into this destroyed controller.
            if (!Root.IsQuitting)
            {
                Root.Instance.UiManager.HideNetActionLoading();

                if (iapManager != null)
                {
                    RemoveIapCallbacks();
                }
            }
        }
    }
}
