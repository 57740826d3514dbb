/*
 * Answers each store request at once by handing a fixed JSON reply to the IAPCallbackHandler on
 * the inherited handlerObject. The inherited message handlers then parse and raise events along
 * the same path as replies from the device store, so purchase flows can run in the editor.
 */
namespace Lib.Iap {
	public class EditorIAPManager : AndroidIAPManager {

		public EditorIAPManager() {

		}

		public override void GetItems(System.Collections.Generic.List<string> items) {
			// The requested ids are not read: the reply always lists the same four products with
			// status 0. Its single-quoted JSON is accepted by Json.NET.
			handlerObject.GetComponent<IAPCallbackHandler>().onIAPMessage( "{'message':{'android_1':{'title':'42 Gems','price':'€0.99','type':'inapp','price_amount_micros':873575,'description':'Sample description','productId':'android_1','price_currency_code':'EUR'},'android_2':{'title':'80 Gems','price':'€2.99','type':'inapp','price_amount_micros':873575,'description':'Sample description','productId':'android_2','price_currency_code':'EUR'},'android_3':{'title':'160 Gems','price':'€4.99','type':'inapp','price_amount_micros':873575,'description':'Sample description','productId':'android_3','price_currency_code':'EUR'},'android_4':{'title':'360 Gems','price':'€9.99','type':'inapp','price_amount_micros':873575,'description':'Sample description','productId':'android_4','price_currency_code':'EUR'}},'action':'get_items','status':0}");
		}

		public override void Buy(string itemId, string userId) {
			// The purchase record is itself a JSON string inside message, hence the escaped
			// quotes. Only its productId changes, taken from itemId.
			handlerObject.GetComponent<IAPCallbackHandler>().onIAPMessage("{\"message\":{\"signature\":\"\",\"purchaseData\":\"{\\\"packageName\\\":\\\"com.syvavex.whatthehen\\\",\\\"orderId\\\":\\\"transactionId.android.test.purchased\\\",\\\"productId\\\":\\\"" + itemId + "\\\",\\\"developerPayload\\\":\\\"DEVELOPER_PAYLOAD_PLACEHOLDER:1446197375\\\",\\\"purchaseTime\\\":0,\\\"purchaseState\\\":0,\\\"purchaseToken\\\":\\\"inapp:com.syvavex.whatthehen:android.test.purchased\\\"}\"},\"action\":\"buy\",\"status\":0}");
		}

		public override void GetPendingPurchases() {
			// The reply holds an empty items list, so no pending purchase is reported.
			handlerObject.GetComponent<IAPCallbackHandler>().onIAPMessage("{'message':{'items':[]},'action':'get_purchases','status':0}");		
		}

		public override void ConsumePurchase(string purchaseData) {
			// Success is reported whatever purchaseData holds.
			handlerObject.GetComponent<IAPCallbackHandler>().onIAPMessage("{'message':{},'action':'consume_purchase','status':0}");			
		}
	}
}
