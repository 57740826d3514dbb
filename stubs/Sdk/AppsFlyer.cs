// Stand-in for the AppsFlyer Unity SDK (global class AppsFlyer): records the calls, sends nothing.
using System.Collections.Generic;
using System.Linq;
using SdkStandIn;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) { SdkLog.Add("AppsFlyer", "setAppsFlyerKey", key); }

	public static void setCustomerUserID(string id) { SdkLog.Add("AppsFlyer", "setCustomerUserID", id); }

	public static void setCurrencyCode(string currencyCode) { SdkLog.Add("AppsFlyer", "setCurrencyCode", currencyCode); }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		SdkLog.Add("AppsFlyer", "trackRichEvent", eventName, string.Join(";", eventValues.Select(p => p.Key + "=" + p.Value)));
	}
}
