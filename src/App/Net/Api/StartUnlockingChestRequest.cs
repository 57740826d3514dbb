/*
 * Request for "start_unlocking_chest" on a slot. The response ignores the server data and echoes
 * the request's SlotId.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class StartUnlockingChestRequest : ActionRequest
    {
        public int SlotId;

        public StartUnlockingChestRequest() : base("start_unlocking_chest")
        {
        }

        public override ActionResponse ParseResponse(JObject data)
        {
            // Nothing is read from data, so the response carries only the slot that was asked for.
            return new StartUnlockingChestResponse{SlotId = SlotId};
        }
    }

    public class StartUnlockingChestResponse : ActionResponse
    {
        public int SlotId;
    }
}
