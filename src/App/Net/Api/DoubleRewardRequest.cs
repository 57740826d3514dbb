/*
 * Request for the "double_reward" action. Its response holds a reward only when the server
 * includes one, so callers must handle a null Reward.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class DoubleRewardRequest : ActionRequest
    {
        public DoubleRewardRequest() : base("double_reward")
        {
        }

        public override ActionResponse ParseResponse(JObject data)
        {
            var result = new DoubleRewardResponse();
            // A missing "reward" key leaves Reward null instead of passing null to RewardParser.
            if (data["reward"] != null)
                result.Reward = RewardParser.ParseReward(data["reward"]);

            return result;
        }
    }

    public class DoubleRewardResponse : ActionResponse
    {
        public Db.Reward Reward;
    }
}
