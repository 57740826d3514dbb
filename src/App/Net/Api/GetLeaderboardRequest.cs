/*
 * Requests an arena's leaderboard, optionally for one league only, and turns the records array
 * into Record objects sorted by trophies, highest first.
 */
using System.Linq;
using App.Usr.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class GetLeaderboardRequest : ActionRequest {
        public string Arena;
        public LeaderboardTypes Leaderboard;
        /// <summary>
        /// League index within the arena; sent only when a single league is asked for.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? League;

        public GetLeaderboardRequest() : base("get_leaderboard") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            GetLeaderboardResponse response = new GetLeaderboardResponse();
            response.Records = new System.Collections.Generic.List<GetLeaderboardResponse.Record>();

            JArray jRecords = (JArray) data["records"];
            foreach (JToken jRecord in jRecords.ToList()) {
                GetLeaderboardResponse.Record record = new GetLeaderboardResponse.Record();
                record.Id = (string) jRecord["id"];
                record.Nick = (string) jRecord["nick"];
                record.Level = (int) jRecord["level"];
                record.Trophies = (int) jRecord["trophies"];
                JToken jVisual = jRecord["visual"];
                // A record with no customization data keeps a null Customization.
                record.Customization = jVisual == null || jVisual.Type == JTokenType.Null ? null : UserUpdater.ReadCustomization(jVisual);
                // A record without initialTrophies falls back to its current trophies; for
                // example, trophies 120 with no initialTrophies gives InitialTrophies 120.
                record.InitialTrophies = (int) (jRecord["initialTrophies"] ?? record.Trophies);
                response.Records.Add(record);
            }
            // The sort runs after all records are read and replaces the list; OrderByDescending is
            // stable, so records tied on trophies keep the server's order, for example 50, 120a,
            // 120b becomes 120a, 120b, 50.
            response.Records = response.Records.OrderByDescending(x => x.Trophies).ToList();

            return response;
        }
    }

    public class GetLeaderboardResponse : ActionResponse {

        public System.Collections.Generic.List<Record> Records;

        /// <summary>
        /// One leaderboard row: player id, nick, level, appearance and trophy counts.
        /// </summary>
        public class Record {
            public string Id;
            public string Nick;
            public int Level;
            public CustomizationConfig Customization;
            public int Trophies;
            public int InitialTrophies;
        }
    }
}
