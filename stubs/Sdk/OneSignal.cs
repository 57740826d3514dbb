// Stand-in for the OneSignal Unity SDK, old 1.x API (global class OneSignal): a device with no push token.
using System.Collections.Generic;
using SdkStandIn;

public static class OneSignal
{
	public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }

	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public delegate void IdsAvailable(string playerID, string pushToken);

	/// <summary>The device's ids; the push token stays empty until a test gives one (ReceiveIds).</summary>
	public static string PlayerId = "standin-player";
	public static string PushToken = string.Empty;

	static NotificationReceived notificationDelegate;
	static IdsAvailable idsDelegate;

	public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel) { SdkLog.Add("OneSignal", "SetLogLevel", logLevel, visualLevel); }

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate, bool autoRegister)
	{
		SdkLog.Add("OneSignal", "Init", appId, googleProjectNumber, autoRegister);
		notificationDelegate = inNotificationDelegate;
	}

	public static void EnableVibrate(bool enable) { SdkLog.Add("OneSignal", "EnableVibrate", enable); }

	/// <summary>Answers at once with the ids the device has.</summary>
	public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate)
	{
		SdkLog.Add("OneSignal", "GetIdsAvailable");
		idsDelegate = inIdsAvailableDelegate;
		idsDelegate(PlayerId, PushToken);
	}

	public static void RegisterForPushNotifications() { SdkLog.Add("OneSignal", "RegisterForPushNotifications"); }

	/// <summary>Stand-in only: the device gets a push token and tells the code that asked for ids.</summary>
	public static void ReceiveIds(string pushToken)
	{
		PushToken = pushToken;
		if (idsDelegate != null) idsDelegate(PlayerId, PushToken);
	}

	/// <summary>Stand-in only: a push arrives (isActive false: it opened the app).</summary>
	public static void ReceiveNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		if (notificationDelegate != null) notificationDelegate(message, additionalData, isActive);
	}
}
