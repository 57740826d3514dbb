/*
 * Asks for the player's Facebook friends and, only when the response code is OK, reads each friend
 * into a UserInfo list.
 */
using System.Collections.Generic;
using System.Linq;
using App.Usr.Data;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class FindFacebookFriendsRequest : ActionRequest {
        public FindFacebookFriendsRequest() : base("find_facebook_friends") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            FindFacebookFriendsResponse response = new FindFacebookFriendsResponse();
            ParseSystem(response, data);

            response.ResponseCode = (int) data["responseCode"];
            // For any other code, such as login required or token expired, Friends stays null, so
            // callers must check ResponseCode first.
            if (response.ResponseCode == FindFacebookFriendsResponse.RESPONSE_CODE_OK) {
                response.Friends = new List<UserInfo>();
                foreach (JToken friend in data["friends"].ToList()) {
                    response.Friends.Add(UserUpdater.ReadUserInfo(friend));
                }
            }
            return response;
        }
    }
}
