/*
 * Wraps OneSignal push setup for the app. Init sets logging and vibration, routes received
 * notifications to a NotificationHandler and asks OneSignal for the device ids. When a push token
 * arrives, IdsAvailable marks the manager registered and sends the token to the game server and
 * the support controller. Register starts OneSignal's registration and records in the data saver
 * that the system dialog was shown, and session resume replays any pending notification deeplink.
 */
using System;
using Lib.Anal;
using UnityEngine;
using App.Ui;

namespace App.Notif
{
	public class NotificationManager
	{
		public enum PromptReason
		{
			Stamina,
            PvpStamina,
            Social,
            DailyGacha,
		}
		
		private NotificationHandler handler;
		
		public NotificationManager()
		{
			handler = new NotificationHandler();
			Registered = false;
			AlreadyAskedThisSession = false;
		}
		
		/// <summary>
		/// Passes handler.HandleNotification as the receive callback, so notifications reach the
		/// handler only after this call.
		/// </summary>
		public void Init()
		{
			OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.ERROR, OneSignal.LOG_LEVEL.ERROR);
			OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", handler.HandleNotification, false);
			
			OneSignal.EnableVibrate(false);
			
			OneSignal.GetIdsAvailable(IdsAvailable);
		}

        public void PromptForNotificationPermission(PromptReason reason)
        {
        }
		
		public void Register()
		{
            // Once a push token has been received, Registered is true and further calls do
            // nothing.
            if(Registered) {
                return;
            }
			
			// The flag is saved before the OneSignal call and stays true across launches.
			AlreadyShownSystemDialog = true;
			
			OneSignal.RegisterForPushNotifications();
		}

        public void EnableDebugging()
        {
            OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.INFO, OneSignal.LOG_LEVEL.INFO);
        }

        private bool AlreadyShownSystemDialog
        {
            get
            {
                if (Root.instance.DataSaver.HasKey("notificationsAlreadyShown"))
                {
                    return Root.instance.DataSaver.GetBool("notificationsAlreadyShown");
                }
                return false;
            }
            set
            {
                Root.instance.DataSaver.Save("notificationsAlreadyShown", value);
            }
        }
		
		private void IdsAvailable(string userID, string pushToken)
		{	
			// Only an exactly empty token is skipped, and it leaves Registered false. Any other
			// value, null included, goes on.
			if (pushToken == string.Empty)
			{
				return;
			}
			
			Registered = true;
            string platform = "android";
            // The server response is ignored.
            System.Action<Net.Api.EmptyResponse> onComplete = delegate(Net.Api.EmptyResponse response)
            {
            };
            Root.Instance.Session.User.Actions.RegisterForNotifications(platform
                                                , pushToken
                                                , onComplete);


            Root.Instance.SupportController.RegisterPushToken(pushToken);
		}
		
		private bool AlreadyAskedThisSession { get; set; }
		public bool Registered { get; private set; }
		
		public void OnSessionResume()
		{
			// Runs the pending deeplink before resetting the per-session ask flag.
			PerformNotificationDeeplink();
			AlreadyAskedThisSession = false;
		}
		
		public void PerformNotificationDeeplink()
		{
			handler.PerformNotificationDeeplink();
		}
	}
}
