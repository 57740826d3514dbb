/*
 * Sends the platform and device token used to register for push notifications.
 */
namespace App.Net.Api {
    public class RegisterForNotificationsRequest : ActionRequest {
        public string Platform;
        public string DeviceToken;

        public RegisterForNotificationsRequest() : base("register_for_notifications") {
        }
    }
}
