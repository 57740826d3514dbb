/*
 * Holds the seed for a started mission.
 */
namespace App.Net.Api {
    public class StartMissionResponse : ActionResponse {
        public int Seed;
    }
}
