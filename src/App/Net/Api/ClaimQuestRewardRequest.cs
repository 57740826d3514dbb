/*
 * Action request "claim_quest_reward" for one quest id. Its response carries a single reward.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class ClaimQuestRewardRequest : ActionRequest
    {
        public string QuestId;

        public ClaimQuestRewardRequest()
            : base("claim_quest_reward")
        {
        }

        /// <summary>
        /// Passes the response's "content" field, unchanged, to RewardParser to build the one
        /// reward.
        /// </summary>
        public override ActionResponse ParseResponse(JObject data)
        {
            return new ClaimQuestRewardResponse
            {
                Reward = RewardParser.ParseReward(data["content"])
            };
        }
    }

    public class ClaimQuestRewardResponse : ActionResponse
    {
        public Db.Reward Reward;
    }
}
