/*
 * Holds the reward and chest type granted after a mission.
 */
using App.Db;

namespace App.Net.Api {
    public class FinishMissionResponse : ActionResponse {
        public Reward Reward;
        public string ChestType;
    }
}
