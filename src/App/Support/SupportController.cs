/*
 * Bridges the Helpshift support SDK to the game. Init creates a callback object that survives
 * scene loads and binds it to this controller, then installs the SDK for the user and requests an
 * unread count. Counts that arrive through HelpshiftCallbackHandler.didReceiveNotificationCount,
 * and the zero sent when support is opened, go to OnSupportMessageCountUpdated listeners.
 */
using UnityEngine;

namespace App.Support
{
	public class SupportController
	{
		private GameObject handlerObject;

		public event System.Action<int> OnSupportMessageCountUpdated;

		public void Init(string userId)
		{
			// The handler must be bound by SetController before any count callback arrives,
			// because didReceiveNotificationCount dereferences the controller.
			handlerObject = new GameObject("HelpshiftHandlerObject");
			Object.DontDestroyOnLoad(handlerObject);
			handlerObject.AddComponent<HelpshiftCallbackHandler>();
			handlerObject.GetComponent<HelpshiftCallbackHandler>().SetController(this);

			Helpshift.HelpshiftSdk.getInstance().install();
			Helpshift.HelpshiftSdk.getInstance().setUserIdentifier(userId);
			RefreshUnreadMessageCount();
		}

		public void RefreshUnreadMessageCount()
		{
			Helpshift.HelpshiftSdk.getInstance().getNotificationCount(true);
		}

		public int GetUnreadMessageCount()
		{
			return Helpshift.HelpshiftSdk.getInstance().getNotificationCount(false);
		}

		public void RegisterPushToken(string token)
		{
			Helpshift.HelpshiftSdk.getInstance().registerDeviceToken(token);
		}

		/// <summary>
		/// With no unread messages the FAQ list opens, otherwise the conversation; listeners are
		/// then told the count is 0.
		/// </summary>
		public void OpenSupportOption()
		{
			if (GetUnreadMessageCount() == 0)
			{
				Helpshift.HelpshiftSdk.getInstance().showFAQs();
			}
			else
			{
				Helpshift.HelpshiftSdk.getInstance().showConversation();
			}

			UpdateNewMessageCount(0);
		}

		public void UpdateNewMessageCount(int count)
		{
			if (OnSupportMessageCountUpdated != null)
			{
				OnSupportMessageCountUpdated.Invoke(count);
			}
		}
	}

	class HelpshiftCallbackHandler : MonoBehaviour
	{
		private SupportController controller;

		public void SetController(SupportController controller)
		{
			this.controller = controller;
		}

		public void helpshiftSessionBegan(string data)
		{
		}

		public void helpshiftSessionEnded(string data)
		{
		}

		public void updateMetaData(string data)
		{
		}

		public void userRepliedToConversation(string data)
		{
		}

		public void didReceiveNotificationCount(string newMessagesCount)
		{
			// A null string converts to 0, and non-numeric text makes Convert.ToInt32 throw.
			controller.UpdateNewMessageCount(System.Convert.ToInt32(newMessagesCount));
		}
	}
}
