/*
 * Starts a PvP battle against an enemy in an arena with a chosen team, and reads the mission
 * template, PvP mission id and seed from the reply.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class StartPvpMissionRequest : ActionRequest {
        public string Arena;
        public string EnemyKey;
        public int TeamIndex;
        public int MessageIndex;

        public StartPvpMissionRequest() : base("start_pvp_mission") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            return new StartPvpMissionResponse {
                MissionTemplate = (string) data["missionTemplate"],
                PvpMissionId = (long) data["pvpMissionId"],
                Seed = (int) data["seed"],
            };
        }
    }
}
