using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Iap {
	/// <summary>
	/// Bridges purchases to the Android store plugin; results come back asynchronously as JSON
	/// through a dedicated handler GameObject, as for iOS.
	/// </summary>
	public class AndroidIAPManager : IAPManager {

		public const string PLATFORM = "android";

		protected GameObject handlerObject;

		public event System.Action<List<IAPProduct>> OnGetItems;
		public event System.Action<int, string> OnGetItemsError;

		public event System.Action<string, string, string, string> OnBuy;
		public event System.Action<int, string> OnBuyError;

		public event System.Action<string, List<IAPProductPurchase>> OnGetPendingPurchases;

		public event System.Action OnConsumePurchase;

		public AndroidIAPManager() {
			// The GameObject name must match the target the native side sends messages to.
			handlerObject	= new GameObject("IAPCallbackHandlerObject");
			GameObject.DontDestroyOnLoad(handlerObject);
			handlerObject.AddComponent<IAPCallbackHandler>();
			handlerObject.GetComponent<IAPCallbackHandler>().SetManager(this);
		}

		/// <summary>
		/// The product id inside the store's purchase JSON.
		/// </summary>
		public static string getProductId(IAPProductPurchase purchase) {
			return JObject.Parse(purchase.purchaseData).Value<string>("productId");
		}

		public virtual void GetItems(List<string> items) {
			AndroidBilling.getItems(JsonConvert.SerializeObject(items));
		}

		public virtual void Buy(string itemId, string userId) {
			AndroidBilling.buy(itemId, userId);
		}

		public virtual void GetPendingPurchases() {
			AndroidBilling.getPurchases();
		}

		public virtual void ConsumePurchase(string purchaseData) {
			AndroidBilling.consumePurchase(purchaseData);
		}

		/// <summary>
		/// Status 0: the message maps each product id to the store's product details.
		/// </summary>
		public void OnGetItemsMessage(int status, string message) {
			if(status == IAPCallbackHandler.MESSAGE_STATUS_OK) {
				List<IAPProduct> products = new List<IAPProduct>();
				foreach(JProperty item in JObject.Parse(message).Properties()) {
					products.Add(new IAPProduct {
						productId = item.Value.Value<string>("productId"),
						title = item.Value.Value<string>("title"),
						localizedPrice = item.Value.Value<string>("price"),
						priceCurrencyCode = item.Value.Value<string>("price_currency_code"),
						priceInMicropennies = item.Value.Value<string>("price_amount_micros")
					});
				}
				if(OnGetItems != null) OnGetItems(products);
			} else {
				IAPError error = JsonConvert.DeserializeObject<IAPError>(message);
				Debug.LogError("Error getting items. Error code: " + error.ErrorCode + " Message: " + error.Message);
				if(OnGetItemsError != null) OnGetItemsError(error.ErrorCode, error.Message);
			}
		}

		/// <summary>
		/// Status 0: the message is the purchase; its data and signature go on for validation.
		/// </summary>
		public void OnBuyMessage(int status, string message) {
			if(status == IAPCallbackHandler.MESSAGE_STATUS_OK) {
				IAPProductPurchase purchase = JsonConvert.DeserializeObject<IAPProductPurchase>(message);
				if(OnBuy != null) OnBuy(PLATFORM, getProductId(purchase), purchase.purchaseData, purchase.signature);
			} else {
				IAPError error = JsonConvert.DeserializeObject<IAPError>(message);
				Debug.LogError("Error buying item. Error code: " + error.ErrorCode + " Message: " + error.Message);
				if(OnBuyError != null) OnBuyError(error.ErrorCode, error.Message);
			}
		}

		/// <summary>
		/// Status 0: the message's items are the purchases paid but not consumed yet.
		/// </summary>
		public void OnGetPendingPurchasesMessage(int status, string message) {
			if(status == IAPCallbackHandler.MESSAGE_STATUS_OK) {
				List<IAPProductPurchase> purchases = JObject.Parse(message)["items"].ToObject<List<IAPProductPurchase>>();
				if(OnGetPendingPurchases != null) OnGetPendingPurchases(PLATFORM, purchases);
			} else {
				IAPError error = JsonConvert.DeserializeObject<IAPError>(message);
				Debug.LogError("Error getting pending purchases. Error code: " + error.ErrorCode + " Message: " + error.Message);
			}
		}

		public void OnConsumePurchaseMessage(int status, string message) {
			if(status == IAPCallbackHandler.MESSAGE_STATUS_OK) {
				if(OnConsumePurchase != null) OnConsumePurchase();
			} else {
				IAPError error = JsonConvert.DeserializeObject<IAPError>(message);
				Debug.LogError("Error consuming purchase. Error code: " + error.ErrorCode + " Message: " + error.Message);
			}
		}

		/// <summary>
		/// This class is not a MonoBehaviour, so the owner must call this.
		/// </summary>
		public void OnDestroy() {
			GameObject.Destroy(handlerObject);
		}
	}
}
