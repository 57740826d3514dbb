using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    /// <summary>
    /// Sends the "update_profile" action with nick and avatar options.
    /// </summary>
    public class UpdateUserAvatarRequest : ActionRequest {
        public string UserNick;
        public string UserId;
        public List<Item> SpriteOptions = new List<Item>();
        /// <summary>
        /// The summoner body; left out of the request when not set, so the saved body stays.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string BodyTypeId;
		
        public UpdateUserAvatarRequest() : base("update_profile") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            var response = new UpdateUserAvatarResponse();

            var userNick = data["userNick"];
            // Any value other than "OK" means the nick was refused; without the field NickRejected
            // stays false.
            if (userNick != null) {
                response.NickRejected = (string)userNick != "OK";
            }

            return response;
        }
    }
}
