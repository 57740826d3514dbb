/*
 * Holds the template, id and seed of a started PvP mission.
 */
namespace App.Net.Api {
    public class StartPvpMissionResponse : ActionResponse {
        public string MissionTemplate;
        public long PvpMissionId;
        public int Seed;
    }
}
