// Stand-in for the device side of Android billing (the store plugin the game's AndroidIAPManager calls): the store lists the products asked for, but the device has no store account, so nothing is paid.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SdkStandIn;
using UnityEngine;

/// <summary>
/// Answers each request as the plugin does: a JSON message {action, status, message} sent to the
/// object "IAPCallbackHandlerObject", method onIAPMessage. Status -1 carries {errorCode, message}.
/// </summary>
public static class AndroidBilling
{
	public const string CallbackObjectName = "IAPCallbackHandlerObject";
	public const int BillingUnavailable = 3;

	/// <summary>Purchase data (JSON) of paid purchases not consumed yet.</summary>
	static readonly List<string> owned = new List<string>();

	public static void getItems(string productIdsJson)
	{
		SdkLog.Add("AndroidBilling", "getItems", productIdsJson);
		var products = new JObject();
		foreach (var id in JArray.Parse(productIdsJson).Values<string>())
			products[id] = new JObject { { "productId", id }, { "title", id }, { "price", "€0.99" }, { "price_currency_code", "EUR" }, { "price_amount_micros", "990000" } };
		Send("get_items", 0, products);
	}

	public static void buy(string itemId, string userId)
	{
		SdkLog.Add("AndroidBilling", "buy", itemId, userId);
		Error("buy");
	}

	public static void getPurchases()
	{
		SdkLog.Add("AndroidBilling", "getPurchases");
		var items = new JArray();
		lock (owned)
			foreach (var data in owned)
				items.Add(new JObject { { "purchaseData", data }, { "signature", "" } });
		Send("get_purchases", 0, new JObject { { "items", items } });
	}

	public static void consumePurchase(string purchaseData)
	{
		SdkLog.Add("AndroidBilling", "consumePurchase", purchaseData);
		lock (owned) owned.Remove(purchaseData);
		Send("consume_purchase", 0, new JObject());
	}

	/// <summary>Stand-in only, for tests: the user has paid for productId and the purchase waits to be consumed.</summary>
	public static string Pay(string productId)
	{
		var data = new JObject { { "orderId", "standin." + productId }, { "productId", productId }, { "purchaseState", 0 },
			{ "purchaseToken", "standin-token-" + productId } }.ToString(Newtonsoft.Json.Formatting.None);
		lock (owned) owned.Add(data);
		return data;
	}

	static void Error(string action)
	{
		Send(action, -1, new JObject { { "errorCode", BillingUnavailable }, { "message", "Billing unavailable: no store account" } });
	}

	static void Send(string action, int status, JObject message)
	{
		var payload = new JObject { { "action", action }, { "status", status }, { "message", message } };
		var target = GameObject.Find(CallbackObjectName);
		if (target != null) target.SendMessage("onIAPMessage", payload.ToString(Newtonsoft.Json.Formatting.None));
	}
}
