/*
 * Parameterless request for the "cancel_sync_pvp_mission" action.
 */
namespace App.Net.Api
{
    public class CancelSyncPvpMissionRequest : ActionRequest
    {
        public CancelSyncPvpMissionRequest() : base("cancel_sync_pvp_mission") {}
    }
}
