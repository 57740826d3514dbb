/*
 * Sends a level id and a count as do_mission and reads the reply into a FinishMissionResponse, the
 * same shape used when a mission is finished.
 */
using App.Battle;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class DoMissionRequest : ActionRequest {
        public string LevelId;
        public int Count;

        public DoMissionRequest() : base("do_mission") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            FinishMissionResponse response = new FinishMissionResponse();
            response.Reward = RewardParser.ParseReward(data["content"]);
            response.ChestType = (string)data["chestType"];
            return response;
        }
    }
}
