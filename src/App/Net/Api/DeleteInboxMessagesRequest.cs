/*
 * Sends a list of message ids under the inbox action and reads a reward from the reply's reward
 * field.
 */
using System.Collections.Generic;

namespace App.Net.Api {
    public class DeleteInboxMessagesRequest : ActionRequest {
        public List<int> deleteIds;

        public DeleteInboxMessagesRequest() : base("inbox") {
        }

        public override ActionResponse ParseResponse(Newtonsoft.Json.Linq.JObject data) {
            return new DeleteInboxMessagesResponse { Reward = RewardParser.ParseReward(data["reward"]) };
        }
    }
}
