/*
 * Request for "open_chest" on the given slot, with Pay as a flag. The response takes its reward
 * from the "content" field.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class OpenChestRequest : ActionRequest
    {
        public int SlotId;
        public bool Pay;

        public OpenChestRequest() : base("open_chest")
        {
        }

        public override ActionResponse ParseResponse(JObject data)
        {
            // SlotId is copied from the request itself, so the response names the slot without
            // reading it from data.
            return new OpenChestResponse{Reward = RewardParser.ParseReward(data["content"]), SlotId = SlotId};
        }
    }

    public class OpenChestResponse : ActionResponse
    {
        public Db.Reward Reward;
        public int SlotId;
    }
}
