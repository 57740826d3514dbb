/*
 * Sends store requests to native iOS code and turns the replies into C# events. Requests go out
 * through the DllImport functions. Replies return as JSON through the IAPCallbackHandler created
 * in the constructor, and the On...Message methods decode them. Each event is raised without a
 * null check, so handlers must be attached before the matching request is sent.
 */
using Dbg;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Lib.Iap {
	public class IosIAPManager : IAPManager {

		/// <summary>
		/// "__Internal" binds to functions linked statically into the iOS player.
		/// </summary>
		[DllImport("__Internal")]
		private static extern void _IAPGetItems(string items);

		[DllImport("__Internal")]
		private static extern void _IAPBuy(string itemId, string userId);

		[DllImport("__Internal")]
		private static extern void _IAPConsumePurchase(string purchaseData);

		[DllImport("__Internal")]
		private static extern void _IAPGetPendingPurchases();

		protected GameObject handlerObject;

		public event System.Action<List<IAPProduct>> OnGetItems;
		public event System.Action<int, string> OnGetItemsError;

		public event System.Action<string, string, string, string> OnBuy;
		public event System.Action<int, string> OnBuyError;

		public event System.Action<string, List<IAPProductPurchase>> OnGetPendingPurchases;

		public event System.Action OnConsumePurchase;

		/// <summary>
		/// The handler object links back to this instance so that its onIAPMessage reaches the
		/// methods below.
		/// </summary>
		public IosIAPManager() {
			
			handlerObject	= new GameObject("IAPCallbackHandlerObject");
			handlerObject.AddComponent<IAPCallbackHandler>();
			handlerObject.GetComponent<IAPCallbackHandler>().SetManager(this);
		}

		public virtual void GetItems(List<string> items) {
			// All ids travel as one JSON array string, e.g. ["a","b"].
			_IAPGetItems(JsonConvert.SerializeObject(items));
		}

		public virtual void Buy(string itemId, string userId) {
			_IAPBuy(itemId, userId);
		}

		public virtual void GetPendingPurchases() {
			_IAPGetPendingPurchases();
		}

		public virtual void ConsumePurchase(string purchaseData) {
			_IAPConsumePurchase(purchaseData);
		}

		public void OnGetItemsMessage(int status, string message) {
			
			if(status == IAPCallbackHandler.MESSAGE_STATUS_OK) {
				// On success, message is a JSON array of products; on failure, it is an error
				// object with a code and a text.
				List<IAPProduct> products = JsonConvert.DeserializeObject<List<IAPProduct>>(message);
				OnGetItems( products );
			} else {
				IAPError error = JsonConvert.DeserializeObject<IAPError>(message);
				Log.Error("Error getting items. Error code: " + error.ErrorCode + " Message: " + error.Message);
				OnGetItemsError(error.ErrorCode, error.Message);
			}
		}

		public void OnBuyMessage(int status, string message) {
			if(status == IAPCallbackHandler.MESSAGE_STATUS_OK) {
				IAPProductPurchaseData purchase = JsonConvert.DeserializeObject<IAPProductPurchaseData>(message);
				// Arguments are the platform tag "ios", productId in both middle slots, then the
				// receipt.
				OnBuy("ios", purchase.productId, purchase.productId, purchase.purchaseReceipt);
			} else {
				IAPError error = JsonConvert.DeserializeObject<IAPError>(message);
				Log.Error("Error buying item. Error code: " + error.ErrorCode + " Message: " + error.Message);
				OnBuyError(error.ErrorCode, error.Message);
			}
		}

		public void OnGetPendingPurchasesMessage(int status, string message) {
		}

		public void OnConsumePurchaseMessage(int status, string message) {
			if(status == IAPCallbackHandler.MESSAGE_STATUS_OK) {
				OnConsumePurchase();
			} else {
				// Failures are only logged; no event tells callers a consume failed.
				IAPError error = JsonConvert.DeserializeObject<IAPError>(message);
				Log.Error("Error consuming purchase(finishing transaction). Error code: " + error.ErrorCode + " Message: " + error.Message);
			}
		}

		/// <summary>
		/// After this, replies from the store have no handler object to arrive on.
		/// </summary>
		public void OnDestroy() {
			GameObject.Destroy(handlerObject);
		}

	}
}
