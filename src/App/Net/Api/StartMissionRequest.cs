/*
 * Sends level id, team index and friend id as start_mission; the reply is not read, and the
 * response's seed is always zero.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class StartMissionRequest : ActionRequest {
        public string LevelId;
        public int TeamIndex;
        public string FriendId;

        public StartMissionRequest() : base("start_mission") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            StartMissionResponse response = new StartMissionResponse();
            response.Seed = 0;

            return response;
        }
    }
}
