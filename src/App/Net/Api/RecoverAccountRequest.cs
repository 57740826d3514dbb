/*
 * Sends an account id and recovery token as recover_account and copies the error text and session
 * keys into a RecoverAccountResponse.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class RecoverAccountRequest : ActionRequest {
        public string AccountId;
        public string RecoveryToken;

        public RecoverAccountRequest() : base("recover_account") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            var response = new RecoverAccountResponse();

            // Each field is copied only when present, so a successful reply leaves Error null, and
            // a failed one may leave the keys null and LastResponseKey zero.
            if (data["error"] != null) {
                response.Error = (string)data["error"];
            }

            if (data["useKey"] != null) {
                response.UseKey = (string)data["useKey"];
            }

            if (data["useSessionKey"] != null) {
                response.UseSessionKey = (string)data["useSessionKey"];
            }

            if (data["lastResponseKey"] != null) {
                response.LastResponseKey = (int)data["lastResponseKey"];
            }

            return response;
        }
    }
}
