/*
 * Keeps the data of the latest notification that arrived while isActive was false, and acts on it
 * once when asked later. HandleNotification stores the notification's extra data with its message
 * added. PerformNotificationDeeplink reports the open to analytics, opens the mailbox window for
 * friend request or confirm types, and then drops the stored data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lib.Anal;
using App.Ui;

namespace App.Notif
{
	public class NotificationHandler
	{
		private const string NOTIFICATION_TYPE_DEBUG = "debug";
		private const string NOTIFICATION_TYPE_REENGAGEMENT_STALE = "reengagement_stale";
        private const string NOTIFICATION_TYPE_REENGAGEMENT_STAMINA = "reengagement_stamina";
        private const string NOTIFICATION_TYPE_REENGAGEMENT_FREE_GACHA = "reengagement_free_gacha";
        private const string NOTIFICATION_TYPE_FRIEND_REQUEST = "friend_request";
        private const string NOTIFICATION_TYPE_FRIEND_CONFIRM = "friend_confirm";

        private static Dictionary<string, int> TestVariable;
		
		private Dictionary<string, System.Object> notificationDeeplinkData;
		
		public NotificationHandler()
		{
		}

        /// <summary>
        /// Expects a non-null additionalData. A later notification replaces an earlier one that has
        /// not been acted on yet.
        /// </summary>
        public void HandleNotification(string message, Dictionary<string, System.Object> additionalData, bool isActive) {

            if(isActive) {
                return;
            }

            string type = "unknown";

            if (additionalData.ContainsKey("type"))
            {
                type = (string)additionalData["type"];
            }
			
			// The caller's own dictionary is kept and gets a message entry added, which
			// PerformNotificationDeeplink reads back.
			this.notificationDeeplinkData = additionalData;
			this.notificationDeeplinkData["message"] = message;
        }
		
		public void PerformNotificationDeeplink()
		{
			// Data without a type entry stays stored instead of being cleared.
			if (this.notificationDeeplinkData == null || !this.notificationDeeplinkData.ContainsKey("type"))
			{
				return;
			}
			
			string type = (string)this.notificationDeeplinkData["type"];
			string message = (string)this.notificationDeeplinkData["message"];
			
			AnalyticsManager.Instance.TrackNotificationOpen(type, message);
            switch ((string)this.notificationDeeplinkData["type"])
			{
                case NOTIFICATION_TYPE_FRIEND_REQUEST:
                case NOTIFICATION_TYPE_FRIEND_CONFIRM:
					Root.Instance.UiManager.WindowManager.OpenWindow("MailboxV2Window", null, true);
                    break;
            }
            
            // Clearing the data means each stored notification triggers at most one deeplink.
            this.notificationDeeplinkData = null;

		}
	}
}
