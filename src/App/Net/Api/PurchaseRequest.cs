/*
 * Sends a store purchase's platform, purchase and validation data, price and currency code as
 * purchase, and reads the granted reward from the reply.
 */
namespace App.Net.Api {
    public class PurchaseRequest : ActionRequest {
        public string Platform;
        public string PurchaseData;
        public string ValidationData;
        public string PriceInMicropennies;
        public string CurrencyCode;

        public PurchaseRequest() : base("purchase") {
        }

        public override ActionResponse ParseResponse(Newtonsoft.Json.Linq.JObject data) {
            return new PurchaseResponse { Reward = RewardParser.ParseReward(data["reward"]) };
        }
    }
}
