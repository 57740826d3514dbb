/*
 * Fetches clan chat via get_clan_chat and builds a GetClanChatResponse with the server's last
 * update timestamp and one message per entry of the messages array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Net;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class GetClanChatRequest : ActionRequest {
        public GetClanChatRequest() : base("get_clan_chat") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            GetClanChatResponse response = new GetClanChatResponse();
            response.LastUpdateTimestamp = (long)data["lastUpdateTimestamp"];
            
            JArray jMessages = (JArray) data["messages"];
            foreach (JToken jMessage in jMessages.ToList()) {
                ClanChatMessage message = new ClanChatMessage();
                message.SenderKey = (string) jMessage["senderMatchProfileKey"];
                // The created time is converted to the device's local zone before it is passed to
                // the session's ServerTimeToLocalTime.
                message.Created = Root.Instance.Session.ServerTimeToLocalTime(((DateTime) jMessage["created"]).ToLocalTime());
                message.Index = (int) jMessage["index"];
                message.Type = (string) jMessage["type"];
                // The payload is kept as raw JSON, so reading its shape for each message Type is
                // left to the code that consumes it.
                message.Payload = jMessage["payload"];
                response.Messages.Add(message);
            }
            return response;
        }
    }

    public class GetClanChatResponse : ActionResponse {
        public List<ClanChatMessage> Messages;
        public long LastUpdateTimestamp;

        /// <summary>
        /// Messages starts as an empty list so the parser can append to it directly.
        /// </summary>
        public GetClanChatResponse() {
            Messages = new List<ClanChatMessage>();
        }
    }

    public class ClanChatMessage {
        public string SenderKey;
        public int Index;
        public DateTime Created;
        public string Type;
        public JToken Payload;
    }
}
