/*
 * Holds the friends lookup code, where 0 is OK, 1 means Facebook login required and 2 an expired
 * token, plus the friends.
 */
using System.Collections.Generic;
using App.Usr.Data;

namespace App.Net.Api {
    public class FindFacebookFriendsResponse : ActionResponse {
        public const int RESPONSE_CODE_OK = 0;
        public const int RESPONSE_CODE_FACEBOOK_LOGIN_REQUIRED = 1;
        public const int RESPONSE_CODE_FACEBOOK_TOKEN_EXPIRED = 2;

        public int ResponseCode;
        public List<UserInfo> Friends;
    }
}
