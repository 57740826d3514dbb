/*
 * Fetches one clan by key via get_clan_info and fills a Clan with its key, name, country, icon,
 * members read as UserInfo, and its elder and leader lists.
 */
using System.Collections.Generic;
using System.Linq;
using App.Usr.Data;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class GetClanInfoRequest : ActionRequest {
        public string Key;

        public GetClanInfoRequest() : base("get_clan_info") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            GetClanInfoResponse response = new GetClanInfoResponse();

            response.Clan = new Clan();
            response.Clan.Key = (string) data["clan"]["key"];
            response.Clan.Name = (string) data["clan"]["name"];
            response.Clan.Country = (string) data["clan"]["country"];
            response.Clan.Icon = (string) data["clan"]["icon"];
            // Members are appended to the list the Clan constructor creates, while Elders and
            // Leaders are built fresh from the reply's string arrays.
            foreach (JToken jMember in ((JArray) (data["clan"]["members"])).ToList()) {
                response.Clan.Members.Add(UserUpdater.ReadUserInfo(jMember));
            }
            response.Clan.Elders = data["clan"]["elders"].Select(x => (string) x).ToList();
            response.Clan.Leaders = data["clan"]["leaders"].Select(x => (string) x).ToList();

            return response;
        }
    }

    public class GetClanInfoResponse : ActionResponse {
        public Clan Clan;
    }

    /// <summary>
    /// Elders and Leaders stay null until the parser assigns them, unlike Members, which the
    /// constructor creates.
    /// </summary>
    public class Clan {
        public string Key;
        public string Name;
        public string Country;
        public string Icon;
        public List<UserInfo> Members;
        public List<string> Elders;
        public List<string> Leaders;

        public enum Role {
            Member, Elder, Leader
        }

        public Clan() {
            Members = new List<UserInfo>();
        }
    }
}
