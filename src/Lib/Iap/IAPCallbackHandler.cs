/*
 * Decodes JSON messages from the store layer and routes each one, by its action field, to the
 * matching IAPManager callback. SetManager must run before the first message, because onIAPMessage
 * calls the manager directly.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Lib.Iap {
	public class IAPCallbackHandler : MonoBehaviour {

		public const string ACTION_GET_ITEMS = "get_items";
		public const string ACTION_BUY = "buy";
		public const string ACTION_GET_PURCHASES = "get_purchases";
		public const string ACTION_CONSUME_PURCHASE = "consume_purchase";
		
		/// <summary>
		/// The managers compare against MESSAGE_STATUS_OK only, so any other status is treated as
		/// an error.
		/// </summary>
		public const int MESSAGE_STATUS_OK = 0;
		public const int MESSAGE_STATUS_ERROR = -1;

		IAPManager manager;

		public void SetManager(IAPManager m) {
			this.manager = m;
		}

		public void onIAPMessage(string payload) {
			NativeMessage msgObject = JsonConvert.DeserializeObject<NativeMessage>(payload);
			// An action matching none of the four cases is dropped. Status and Message pass
			// through unparsed, so each manager decodes its own payload.
			switch(msgObject.Action) {
				case ACTION_GET_ITEMS: {
						manager.OnGetItemsMessage(msgObject.Status, msgObject.Message);
					}
				break;
				case ACTION_BUY : {
						manager.OnBuyMessage(msgObject.Status, msgObject.Message);
					}
				break;
				case ACTION_GET_PURCHASES: {
						manager.OnGetPendingPurchasesMessage(msgObject.Status, msgObject.Message);
					}
				break;
				case ACTION_CONSUME_PURCHASE: {
						manager.OnConsumePurchaseMessage(msgObject.Status, msgObject.Message);
					}
				break;
			}
		}
	}
}
