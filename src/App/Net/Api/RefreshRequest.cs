/*
 * The refresh action, sent with no fields by UserProfileRefresher.
 */
namespace App.Net.Api {
    public class RefreshRequest : ActionRequest {
		public RefreshRequest() : base("refresh") {}
    }
}
