// Stand-in for the Helpshift Unity SDK (Helpshift.HelpshiftSdk): a user with no support messages.
using SdkStandIn;
using UnityEngine;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		/// <summary>The object the SDK's settings name for its callbacks (as UnitySendMessage).</summary>
		public static string CallbackObjectName = "HelpshiftHandlerObject";

		/// <summary>Unread messages from support; none unless a test sends some (ReceiveMessages).</summary>
		public int UnreadCount;

		static HelpshiftSdk instance;

		public static HelpshiftSdk getInstance()
		{
			if (instance == null) instance = new HelpshiftSdk();
			return instance;
		}

		public void install() { SdkLog.Add("Helpshift", "install"); }

		public void setUserIdentifier(string userIdentifier) { SdkLog.Add("Helpshift", "setUserIdentifier", userIdentifier); }

		public void registerDeviceToken(string deviceToken) { SdkLog.Add("Helpshift", "registerDeviceToken", deviceToken); }

		/// <summary>Async: the count goes to the callback object's didReceiveNotificationCount; the call returns -1.</summary>
		public int getNotificationCount(bool isAsync)
		{
			SdkLog.Add("Helpshift", "getNotificationCount", isAsync);
			if (!isAsync) return UnreadCount;
			var target = GameObject.Find(CallbackObjectName);
			if (target != null) target.SendMessage("didReceiveNotificationCount", UnreadCount.ToString());
			return -1;
		}

		public void showFAQs() { SdkLog.Add("Helpshift", "showFAQs"); }

		/// <summary>Opening the conversation reads its messages.</summary>
		public void showConversation()
		{
			SdkLog.Add("Helpshift", "showConversation");
			UnreadCount = 0;
		}

		/// <summary>Stand-in only: support writes to the user.</summary>
		public void ReceiveMessages(int count) { UnreadCount += count; }
	}
}
