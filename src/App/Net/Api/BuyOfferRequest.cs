/*
 * Request for the "buy_offer" action, carrying OfferKey. Its response parser turns the server's
 * "reward" field into a Db.Reward through RewardParser.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class BuyOfferRequest : ActionRequest
    {
        public string OfferKey;

        public BuyOfferRequest() : base("buy_offer")
        {
        }

        /// <summary>
        /// Reads only "reward"; any other fields in data are ignored.
        /// </summary>
        public override ActionResponse ParseResponse(JObject data)
        {
            return new BuyOfferResponse
            {
                Reward = RewardParser.ParseReward(data["reward"])
            };
        }
    }

    public class BuyOfferResponse : ActionResponse
    {
        public Db.Reward Reward;
    }
}
