/*
 * Request for the "finish_map_league" action. Its response pairs the parsed reward with the chest
 * type string taken from the "chestType" field.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class FinishMapLeagueRequest : ActionRequest
    {
        public FinishMapLeagueRequest() : base("finish_map_league")
        {
        }

        /// <summary>
        /// Reward is always handed to RewardParser, while ChestType becomes null when "chestType"
        /// is absent, because a string cast of a missing token yields null.
        /// </summary>
        public override ActionResponse ParseResponse(JObject data)
        {
            return new FinishMapLeagueResponse
            {
                Reward = RewardParser.ParseReward(data["reward"]),
                ChestType = (string)data["chestType"]
            };
        }
    }

    public class FinishMapLeagueResponse : ActionResponse
    {
        public Db.Reward Reward;
        public string ChestType;
    }
}
