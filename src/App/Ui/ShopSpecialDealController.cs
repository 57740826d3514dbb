/*
 * Shows a special offer popup and runs its purchase, either through the platform store or by
 * paying in-game soft and hard currency. Init reads the SpecialDealParams, builds the view,
 * subscribes to the store manager's events for store offers, loads the offer prefab and starts the
 * countdown. From then on, store callbacks, button clicks and the UI manager's timer tick drive
 * the flow. OnBought, OnRefuse and the failure handlers unsubscribe from the store manager before
 * closing the window, and OnDestroy also unsubscribes unless the app is quitting. The callbacksSet
 * flag keeps each subscribe paired with one unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Net.Api;
using App.Ui;
using App.Ui.Data;
using App.Usr;
using App.Usr.Data.Inbox;
using Lib.Anal;
using Lib.Iap;


namespace App.Ui
{
	public class ShopSpecialDealController : Lib.Ui.WindowController
	{
		/// <summary>
		/// Input to Init: the offer to show, optional callbacks for purchase and refusal, and an
		/// optional store product that was already fetched. When IapProduct is null, the controller
		/// queries the store itself, and the buy analytics report the source as "popup" instead of
		/// "shop".
		/// </summary>
		public class SpecialDealParams
		{
			public ShopOfferMessage OfferMessage;
			public Action OnBought;
			public Action OnRefuse;
			public IAPProduct IapProduct;
		}

		/// <summary>
		/// Loading indicator that is turned on in Init and turned off only when the offer image
		/// reports it has loaded.
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject netLoadingGo;
		private ShopSpecialDealView dealView;
		private SpecialDealParams dealParams;
		/// <summary>
		/// Built with false in Init and performed when a store purchase starts; the server response
		/// and buy error handlers switch it to true and perform it again.
		/// </summary>
		private App.Tut.EnableAllButtons enableAllButtonAction;
		/// <summary>
		/// Store product matched to this offer, either handed in through the params or found in
		/// PackOnGetItems; while it is null, Buy ignores clicks on store offers.
		/// </summary>
		private IAPProduct iapProduct;
		/// <summary>
		/// Set when a store purchase starts here; it stops the timer from refusing an expired offer
		/// mid-purchase and tells PackOnBuy whether an incoming purchase came from this popup.
		/// </summary>
		private bool buyInProcess;
		/// <summary>
		/// Prevents adding the store handlers twice and removing handlers that were never added.
		/// </summary>
		private bool callbacksSet;

		protected override void Awake ()
		{
			base.Awake ();
			Lib.Ui.UiManager uiManager = Root.Instance.UiManager;
			// Hooks OnTimeTick into the UI manager's shared tick delegate; OnDestroy removes it
			// again, otherwise the manager keeps a reference to this controller.
			uiManager.OnTimerTick = (Action)Delegate.Combine (uiManager.OnTimerTick, new Action (OnTimeTick));
		}

		public override void Init (object param)
		{
			dealView = View as ShopSpecialDealView;
			dealParams = param as SpecialDealParams;

			netLoadingGo.SetActive (true);

			dealView.Init (dealParams.OfferMessage, Context);
			dealView.BtnBuy.onClick.AddListener (
				() => {
					Buy ();
				});
			dealView.BtnRefuse.onClick.AddListener (
				() => {
					OnRefuse ();
				});

			enableAllButtonAction = new App.Tut.EnableAllButtons (false);

			// Store offers subscribe before GetItems is called, so PackOnGetItems is already
			// attached when the product list arrives.
			if (dealParams.OfferMessage.IsIAP ()) {
				RegisterIapManager ();

				// Without a prefetched product, both buttons stay disabled until PackOnGetItems
				// runs. The store id is looked up by the lowercased platform id, so a platform id
				// of "Android" reads the "android" key.
				if (dealParams.IapProduct == null) {
					dealView.EnableButtons (false);
					Root.Instance.IapController.IapManager.GetItems (new List<string> { dealParams.OfferMessage.StoreIds [Root.Instance.IapController.PlatformId.ToLower ()] });
				} else {
					iapProduct = dealParams.IapProduct;
					dealView.SetLocalizedPrice (iapProduct.localizedPrice);
				}
			}

			// The prefab loads asynchronously; the direct OnTimeTick call fills in the timer text
			// before the first tick arrives.
			CreateOffer ();
			OnTimeTick ();

			AnalyticsManager.Instance.Track ("offer_show", new Dictionary<string, object> () {
				{ "offer_name", dealParams.OfferMessage.Name }
			});

			AnalyticsManager.Instance.Track ("offer_interaction", new Dictionary<string, object> () {
				{ "interaction_type", "impression" },
				{ "offer_name", dealParams.OfferMessage.Name }
			});
		}

		/// <summary>
		/// Handles the store's product list by picking the product whose id matches this offer's
		/// store id for the current platform and showing its localized price. If no product
		/// matches, iapProduct becomes null, and Buy then ignores store clicks even though the
		/// buttons are enabled. It also requests pending purchases, whose reply goes to
		/// OnGetPendingPurchases.
		/// </summary>
		private void PackOnGetItems (List<IAPProduct> products)
		{
			if (products != null) {
				iapProduct = products.Find (delegate (IAPProduct x) {
					return x.productId.Equals (dealParams.OfferMessage.StoreIds [Root.Instance.IapController.PlatformId.ToLower ()]);
				});
				if (iapProduct != null) {
					dealView.SetLocalizedPrice (iapProduct.localizedPrice);
				}
			}

			Root.Instance.IapController.IapManager.GetPendingPurchases ();
			dealView.EnableButtons (true);
		}

		/// <summary>
		/// Store offers start a purchase for the known product and user id; the result comes back
		/// through PackOnBuy or PackOnBuyError. In-game offers check whether the user can pay both
		/// prices, save a user snapshot whose owned units the response handler reads, and then send
		/// BuyOffer.
		/// </summary>
		public void Buy ()
		{
			if (dealParams.OfferMessage.IsIAP ()) {
				if (iapProduct != null) {
					buyInProcess = true;
					enableAllButtonAction.Perform ();
					Root.Instance.IapController.IapManager.Buy (iapProduct.productId, Root.Instance.Session.UserId);
				}
			} else {
				Cost cost = new Cost {
					Soft = dealParams.OfferMessage.PriceSoft,
					Hard = dealParams.OfferMessage.PriceHard
				};

				if (Context.User.CanPay (cost)) {
					Root.Instance.UiManager.ShowNetActionLoading (false);
					UserSnapshot.Save ();
					Context.User.Actions.BuyOffer (dealParams.OfferMessage.Key, OnInGamePurchaseResponse);
				} else {
					// When the player cannot pay, the popup refuses itself and opens the shop on
					// gems if a hard price is set, otherwise on coins; for example, PriceHard 0
					// with PriceSoft 500 opens the coins category.
					UiMessageBox.OpenNotEnoughResources (cost, () => {
						OnRefuse ();
						string categoryKey = cost.Hard > 0 ? ShopContentLoader.GemsCategory : ShopContentLoader.CoinsCategory;
						HudHelper.OpenShop (categoryKey);
					}, null);
				}
			}
		}

		/// <summary>
		/// Hides the loading indicator, checks the rewarded units against the saved snapshot, and
		/// opens the chest window only if the offer names a chest that exists in SlotChests. It
		/// then finishes through OnBought.
		/// </summary>
		private void OnInGamePurchaseResponse (BuyOfferResponse resp)
		{
			Root.Instance.UiManager.HideNetActionLoading();

			UserStatusData userStatusData = UserSnapshot.GetUserData ();
			NewUnitsHelper.CheckForNewUnits (resp.Reward.Units.Keys.ToList (), userStatusData.OwnedUnits);

			if (!string.IsNullOrEmpty (dealParams.OfferMessage.Chest) &&
			    Context.User.Data.SlotChests.ContainsKey (dealParams.OfferMessage.Chest)) {
				string chestType = Context.User.Data.SlotChests [dealParams.OfferMessage.Chest].ChestType;
				UiMessageBox.OpenNewChestWindow (resp.Reward, chestType, new ChestRewardController.ChestParams {
					UserStatusData = userStatusData
				});
			}

			OnBought ();
		}

		/// <summary>
		/// Store purchase callback that ignores products other than this offer's. During a buy
		/// started here, it saves the snapshot and sends the receipt data, the price in
		/// micropennies and the currency code to the server. A matching purchase that arrives with
		/// no buy in progress just closes the window.
		/// </summary>
		private void PackOnBuy (string platform, string productId, string purchaseData, string validationData)
		{
			if (iapProduct != null && productId.Equals (iapProduct.productId)) {
				if (buyInProcess) {
					UserSnapshot.Save ();
					SpecialPacksPurchaser.PurchasePack (platform, productId, purchaseData, validationData, iapProduct.priceInMicropennies, 
						iapProduct.priceCurrencyCode, (resp) => {
							OnPurchaseServerResponse (productId, purchaseData, resp);
						});
				} else {
					Context.WindowManager.CloseWindow (name);
				}
			}
		}

		/// <summary>
		/// Re-enables the buttons, consumes the purchased pack with the server's response, and then
		/// finishes through the shared success path.
		/// </summary>
		private void OnPurchaseServerResponse (string productId, string purchaseData, PurchaseResponse resp)
		{
			enableAllButtonAction.SetEnabled (true);
			enableAllButtonAction.Perform ();

			SpecialPacksPurchaser.ConsumePack (productId, purchaseData, dealParams.OfferMessage, resp, iapProduct);

			OnBought ();
		}

		/// <summary>
		/// Requests the offer prefab by name; a null result refuses the offer. If the prefab has
		/// ShopPackViewData, it receives the saved locale and image callbacks that either hide the
		/// loader or close the window.
		/// </summary>
		private void CreateOffer ()
		{
			Root.Instance.AsyncFactory.Ui.GetShopOffer (dealParams.OfferMessage.PrefabName, (go) => {
				if (go != null) {
					dealView.AddOffer (go);
					ShopPackViewData packViewDataScript = go.GetComponent<ShopPackViewData> ();

					if (packViewDataScript != null) {
						packViewDataScript.Init (
							dealParams.OfferMessage,
							Root.Instance.DataSaver.GetString (RCUiConfig.DataKey.Locale),
							string.Empty,
							OnOfferImageLoaded,
							OnOfferImageFailed,
							false);
					}
				} else {
					OnRefuse ();
				}
			});
		}

		private void OnOfferImageLoaded ()
		{
			netLoadingGo.SetActive (false);
		}

		private void OnOfferImageFailed ()
		{
			UnregisterIapManager ();
			Context.WindowManager.CloseWindow (name);
		}

		/// <summary>
		/// The source reads "shop" when the product came in through the params, otherwise "popup".
		/// The handlers are removed before the caller's callback runs.
		/// </summary>
		private void OnBought ()
		{
			AnalyticsManager.Instance.Track ("offer_buy", new Dictionary<string, object> () {
				{ "offer_name", dealParams.OfferMessage.Name },
				{ "source", dealParams.IapProduct == null ? "popup" : "shop" }
			});

			UnregisterIapManager ();
			if (dealParams.OnBought != null) {
				dealParams.OnBought ();
			}

			Context.WindowManager.CloseWindow (name);
		}

		/// <summary>
		/// Shared refusal path for the refuse button, a missing prefab, insufficient funds and an
		/// expired timer.
		/// </summary>
		private void OnRefuse ()
		{
			UnregisterIapManager ();
			if (dealParams.OnRefuse != null) {
				dealParams.OnRefuse ();
			}

			Context.WindowManager.CloseWindow (name);
		}

		/// <summary>
		/// A failed product query closes the popup without calling the refusal callback.
		/// </summary>
		private void PackOnGetItemsError (int errorCode, string errorMessage)
		{
			UnregisterIapManager ();
			Context.WindowManager.CloseWindow (name);
		}

		private void PackOnBuyError (int errorCode, string errorMessage)
		{
			enableAllButtonAction.SetEnabled (true);
			enableAllButtonAction.Perform ();
		}

		private void PackOnConsumePurchase ()
		{
		}

		/// <summary>
		/// Closes the popup when a pending purchase matches this offer's product, or when any
		/// pending purchase exists while no product is known yet; an empty list leaves the popup
		/// open.
		/// </summary>
		private void OnGetPendingPurchases (string platform, List<IAPProductPurchase> purchases)
		{
			for (int i = 0; i < purchases.Count; i++) {
				string productId = AndroidIAPManager.getProductId (purchases [i]);
				if (iapProduct == null || productId.Equals (iapProduct.productId)) {
					Context.WindowManager.CloseWindow (name);
					break;
				}
			}
		}

		/// <summary>
		/// Counts down only for timed offers that are not one-time, where -1 means the offer has no
		/// end. LastsUntil is in milliseconds, so LastsUntil 90000 with a current time of 30
		/// seconds leaves 60; at zero or below, the offer is refused unless a store purchase is
		/// running.
		/// </summary>
		private void OnTimeTick ()
		{
			if (dealParams.OfferMessage.LastsUntil != -1L && !dealParams.OfferMessage.IsOneTimeOffer) {
				long timeLeft = dealParams.OfferMessage.LastsUntil / 1000L - TimeUtils.UnixTimeNow ();
				dealView.SetTimer (TimeUtils.FormatTime (timeLeft, TimeUtils.TimeMode.CLASSIC));

				if (timeLeft <= 0L && !buyInProcess) {
					OnRefuse ();
				}
			}
		}

		private void RegisterIapManager ()
		{
			if (!callbacksSet) {
				Root.Instance.IapController.IapManager.OnGetItems += PackOnGetItems;
				Root.Instance.IapController.IapManager.OnBuy += PackOnBuy;
				Root.Instance.IapController.IapManager.OnGetPendingPurchases += OnGetPendingPurchases;
				Root.Instance.IapController.IapManager.OnGetItemsError += PackOnGetItemsError;
				Root.Instance.IapController.IapManager.OnBuyError += PackOnBuyError;
				Root.Instance.IapController.IapManager.OnConsumePurchase += PackOnConsumePurchase;

				callbacksSet = true;
			}
		}

		/// <summary>
		/// Skipped while the app is quitting; it also hides the network loading indicator.
		/// </summary>
		private void UnregisterIapManager ()
		{
			if (!Root.IsQuitting && callbacksSet) {
				Root.Instance.UiManager.HideNetActionLoading();

				Root.Instance.IapController.IapManager.OnGetItems -= PackOnGetItems;
				Root.Instance.IapController.IapManager.OnBuy -= PackOnBuy;
				Root.Instance.IapController.IapManager.OnGetPendingPurchases -= OnGetPendingPurchases;
				Root.Instance.IapController.IapManager.OnGetItemsError -= PackOnGetItemsError;
				Root.Instance.IapController.IapManager.OnBuyError -= PackOnBuyError;
				Root.Instance.IapController.IapManager.OnConsumePurchase -= PackOnConsumePurchase;

				callbacksSet = false;
			}
		}

		/// <summary>
		/// Does nothing during quit; otherwise it removes the store handlers and the timer tick
		/// handler that Awake added.
		/// </summary>
		void OnDestroy ()
		{
			if (!Root.IsQuitting) {
				UnregisterIapManager ();
				Lib.Ui.UiManager uiManager = Root.Instance.UiManager;
				uiManager.OnTimerTick = (Action)Delegate.Remove (uiManager.OnTimerTick, new Action (OnTimeTick));
			}
		}
	}
}
