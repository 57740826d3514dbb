/*
 * Reports a finished mission's level, record and battle key as finish_mission and reads any reward
 * from the reply.
 */
using App.Battle;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class FinishMissionRequest : ActionRequest {
        public string LevelId;
        public MissionRecordData Record;
        public string BattleKey;

        public FinishMissionRequest() : base("finish_mission") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            FinishMissionResponse response = new FinishMissionResponse();

            JToken content = data["content"];
            // When the reply has no content, both Reward and ChestType stay null, so a reply
            // without a reward is not treated as an error.
            if (content != null) {
                response.Reward = RewardParser.ParseReward(content);
                response.ChestType = (string)data["chestType"];
            }

            return response;
        }
    }
}
