// Stand-in for the Facebook Unity SDK 7.x (Facebook.Unity: FB, FB.Mobile, AccessToken): a device not logged in to Facebook.
using System;
using System.Collections.Generic;
using System.Linq;
using SdkStandIn;

namespace Facebook.Unity
{
	public interface IFacebookCallbackHandler
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	public class AccessToken
	{
		/// <summary>Null: nobody is logged in.</summary>
		public static AccessToken CurrentAccessToken { get; private set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}

	/// <summary>The answer of a call that needs a logged-in user.</summary>
	class NotLoggedInResult : ILoginResult, IAppInviteResult
	{
		public string Error { get { return null; } }
		public IDictionary<string, object> ResultDictionary { get { return new Dictionary<string, object> { { "cancelled", true } }; } }
		public string RawResult { get { return "{\"cancelled\":true}"; } }
		public bool Cancelled { get { return true; } }
		public AccessToken AccessToken { get { return null; } }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests,
			string authResponse, string javascriptSDKLocale, HideUnityDelegate onHideUnity, InitDelegate onInitComplete)
		{
			SdkLog.Add("FB", "Init", appId, javascriptSDKLocale);
			IsInitialized = true;
			// The callback runs at once, inside Init, where the SDK calls it later, once its setup
			// has finished.
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() { SdkLog.Add("FB", "ActivateApp"); }

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			SdkLog.Add("FB", "LogAppEvent", logEvent, valueToSum, Join(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
		{
			SdkLog.Add("FB", "LogPurchase", logPurchase, currency, Join(parameters));
		}

		/// <summary>The user has no Facebook account here: the login ends cancelled.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			SdkLog.Add("FB", "LogInWithReadPermissions", string.Join(",", permissions));
			if (callback != null) callback(new NotLoggedInResult());
		}

		public static void LogOut() { SdkLog.Add("FB", "LogOut"); }

		static string Join(Dictionary<string, object> parameters)
		{
			return parameters == null ? "" : string.Join(";", parameters.Select(p => p.Key + "=" + p.Value));
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
			{
				SdkLog.Add("FB.Mobile", "AppInvite", appLinkUrl, previewImageUrl);
				// No invite dialog opens and the callback gets the cancelled result at once, where
				// the SDK shows the dialog to the user.
				if (callback != null) callback(new NotLoggedInResult());
			}
		}
	}
}
