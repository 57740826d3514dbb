/*
 * Request for "start_sync_pvp_mission" in the named Arena. The response carries the battle address
 * taken from the server's "url" field.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class StartSyncPvpMissionRequest : ActionRequest
    {
        public string Arena;

        public StartSyncPvpMissionRequest() : base("start_sync_pvp_mission") {}

        public override ActionResponse ParseResponse(JObject data)
        {
            // BattleUrl is null when "url" is absent, because the string cast of a missing token
            // yields null.
            return new StartSyncPvpMissionResponse
            {
                BattleUrl = (string) data["url"]
            };
        }
    }

    public class StartSyncPvpMissionResponse : ActionResponse
    {
        public string BattleUrl;
    }
}
