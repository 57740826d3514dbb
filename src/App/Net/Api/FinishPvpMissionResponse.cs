/*
 * Holds a PvP battle's reward, chest type and trophies, plus a league reward set only on reaching
 * a new league.
 */
using App.Db;

namespace App.Net.Api {
    public class FinishPvpMissionResponse : ActionResponse {
        public Reward Reward;

        public string ChestType;

        public int Trophies;

        public Reward LeagueReward;

        public bool NewLeagueReached;
    }
}
