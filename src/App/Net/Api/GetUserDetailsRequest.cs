/*
 * Request for "get_user_details" about the user named by Key. The response's Info comes from
 * UserInfoParser and is null when "info" is missing.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class GetUserDetailsRequest : ActionRequest
    {
        public string Key;

        public GetUserDetailsRequest() : base("get_user_details")
        {
        }

        /// <summary>
        /// ParseUserInfo returns null for a missing token, so Info can be null without an
        /// exception.
        /// </summary>
        public override ActionResponse ParseResponse(JObject data)
        {
            return new GetUserDetailsResponse
            {
                Info = UserInfoParser.ParseUserInfo(data["info"])
            };
        }
    }

    public class GetUserDetailsResponse : ActionResponse
    {
        public Usr.Data.UserInfo Info;
    }
}
