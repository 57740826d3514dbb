/*
 * Sends a Facebook account id, access token and overwrite value as facebook_login, then copies
 * each field present in the reply into a FacebookLoginResponse.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class FacebookLoginRequest : ActionRequest {
        public string AccountId;
        public string AccessToken;
		public string Overwrite;

        public FacebookLoginRequest() : base("facebook_login") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            FacebookLoginResponse response = new FacebookLoginResponse();
            // Every field is guarded by a null check, so any key the reply leaves out keeps the
            // response's default: null for strings, zero for numbers and false for NeedsDecision.
            if (data["useKey"] != null) { response.UseKey = (string) data["useKey"]; }
            if (data["useSessionKey"] != null) { response.UseSessionKey = (string) data["useSessionKey"]; }
            if (data["lastResponseKey"] != null) { response.LastResponseKey = (int) data["lastResponseKey"]; }
            if (data["userType"] != null) { response.UserType = (string) data["userType"]; }
			if (data["needsDecision"] != null) { response.NeedsDecision = (bool) data["needsDecision"]; }
			if (data["previousUserId"] != null) { response.PreviousUserId = (string) data["previousUserId"]; }
			// The reply's previousNick key fills PreviousUserName.
			if (data["previousNick"] != null) { response.PreviousUserName = (string) data["previousNick"]; }
			if (data["previousLevel"] != null) { response.PreviousUserLevel = (int) data["previousLevel"]; }

            return response;
        }
    }
}
