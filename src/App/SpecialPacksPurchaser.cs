/*
 * Two steps of a special-pack purchase: PurchasePack sends the store receipt to the server.
 * ConsumePack then takes the server response, consumes the store purchase, shows the reward and
 * logs revenue to Facebook and AppsFlyer.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Facebook.Unity;

using Lib.Iap;

namespace App
{
	namespace Ui
	{
		public static class SpecialPacksPurchaser
		{
			/// <summary>
			/// Shows the loading overlay, which ConsumePack hides; productId isn't passed on to the
			/// purchase call.
			/// </summary>
			public static void PurchasePack(string platform, string productId, string purchaseData, string validationData, string priceInMicropennies, string priceCurrencyCode, Action<Net.Api.PurchaseResponse> onPurchaseResp)
			{
				Root.Instance.UiManager.ShowNetActionLoading(false);

				Root.Instance.Session.User.Actions.Purchase(platform, purchaseData, validationData, priceInMicropennies, priceCurrencyCode, onPurchaseResp);
			}

			public static void ConsumePack(string productId, string purchaseData, Usr.Data.Inbox.ShopOfferMessage offerMessage, Net.Api.PurchaseResponse resp, IAPProduct product = null)
			{
				Root.Instance.IapController.IapManager.ConsumePurchase(purchaseData);

				Root.Instance.UiManager.HideNetActionLoading();

				// The status snapshot provides the owned units that the reward units are compared
				// against, and it is passed on to the chest window.
				Ui.Data.UserStatusData statusData = Ui.Data.UserSnapshot.GetUserData();

				Ui.Data.NewUnitsHelper.CheckForNewUnits(new List<string>(resp.Reward.Units.Keys), statusData.OwnedUnits);

				// A product passed by the caller is used as is; only without one is the product
				// looked up by productId.
				IAPProduct iapProduct = product ?? Root.Instance.IapController.GetProduct(productId);

				// A known chest opens the chest window with its chest type; any other pack gets a
				// confirmation message naming the pack.
				if(!string.IsNullOrEmpty(offerMessage.Chest) && Root.Instance.Session.User.Data.SlotChests.ContainsKey(offerMessage.Chest))
				{
					string chestType = Root.Instance.Session.User.Data.SlotChests[offerMessage.Chest].ChestType;

					UiMessageBox.OpenNewChestWindow(resp.Reward, chestType, new ChestRewardController.ChestParams
					{
						UserStatusData = statusData
					});
				}
				else
				{
					//ok message
					string msg = Root.Instance.Text.GetText("STR_CONFIRMATION_PACK_BUY", new []
					{
						"packName", Root.Instance.Text.GetText(offerMessage.LocalizedName)
					});

					UiMessageBox.OpenMessage(string.Empty, msg);
				}

				// Revenue is logged only when there is a product and the platform is not Amazon.
				// The price in micropennies is divided by 1,000,000, so '1990000' becomes 1.99.
				if(iapProduct != null && !Root.Instance.IapController.PlatformId.Equals("Amazon"))
				{
					FB.LogPurchase(float.Parse(iapProduct.priceInMicropennies) / 1000000, iapProduct.priceCurrencyCode, new Dictionary<string, object>()
					{
						{"id", productId}
					});

					AppsFlyer.setCurrencyCode(iapProduct.priceCurrencyCode);

					AppsFlyer.trackRichEvent("af_purchase", new Dictionary<string, string>
					{
						{"af_content_id", productId},
						{"af_revenue", (float.Parse(iapProduct.priceInMicropennies) / 1000000).ToString()},
						{"af_currency", iapProduct.priceCurrencyCode}
					});
				}
			}
		}
	}
}
