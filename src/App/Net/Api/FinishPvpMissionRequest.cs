/*
 * Parses the server's answer to a finished PvP battle into a reward, chest type, trophy count and
 * league status.
 */
using App.Battle;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    /// <summary>
    /// Send battle record to server in finish_pvp_mission command.  Returns a FinishPvpMissionResponse.
    /// </summary>
    public class FinishPvpMissionRequest : ActionRequest {
        public string Arena;
        public bool Win;
        public string EnemyKey;
        public MissionRecordData Record;
        public long PvpMissionId;
        public string BattleKey;

        public FinishPvpMissionRequest() : base("finish_pvp_mission") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            FinishPvpMissionResponse response = new FinishPvpMissionResponse();
            response.Reward = RewardParser.ParseReward(data["content"]);
            response.ChestType = (string) data["chestType"];
            // Trophies and newLeagueReached are cast directly, so the reply is expected to carry
            // both.
            response.Trophies = (int) data["trophies"];
            response.NewLeagueReached = (bool)data["newLeagueReached"];
            // LeagueReward is parsed only when a new league is reached; otherwise it stays null.
            if (response.NewLeagueReached) {
                response.LeagueReward = RewardParser.ParseReward(data["leagueReward"]);
            }
            return response;
        }
    }
}
