/*
 * Sends one chat text to the clan as send_clan_chat_message.
 */
namespace App.Net.Api {
    public class SendClanChatMessageRequest : ActionRequest {
        public string Text;

        public SendClanChatMessageRequest() : base("send_clan_chat_message") {
        }
    }
}
