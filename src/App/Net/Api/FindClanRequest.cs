/*
 * Searches clans by query, country, trophy range and a non-empty filter via find_clan, and turns
 * each entry of the reply's clans array into a ClanOverview inside a FindClanResponse.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class FindClanRequest : ActionRequest {
        public string Query;
        public string Country;
        public int MinTrophies;
        public int MaxTrophies;
        public bool NonEmptyOnly;

        public FindClanRequest() : base("find_clan") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            FindClanResponse response = new FindClanResponse();
            // Entries are added in the order the server sent them; the Clans list already exists
            // because the FindClanResponse constructor creates it.
            foreach (JToken jClan in data["clans"].ToList()) {
                ClanOverview clan = new ClanOverview {
                    Key = (string) jClan["key"],
                    Country = (string) jClan["country"],
                    Icon = (string) jClan["icon"],
                    Name = (string) jClan["name"],
                    MemberCount = (int) jClan["memberCount"],
                };
                response.Clans.Add(clan);
            }
            return response;
        }
    }

    public class FindClanResponse : ActionResponse {
        public List<ClanOverview> Clans;

        public FindClanResponse() {
            Clans = new List<ClanOverview>();
        }
    }

    /// <summary>
    /// A summary of one clan as listed in search results: key, country, icon, name and member
    /// count.
    /// </summary>
    public class ClanOverview {
        public string Key;
        public string Country;
        public string Icon;
        public string Name;
        public int MemberCount;
    }
}
