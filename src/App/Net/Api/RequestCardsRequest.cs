/*
 * Sends the card being asked for as request_cards.
 */
namespace App.Net.Api {
    public class RequestCardsRequest : ActionRequest {
        public string Card;

        public RequestCardsRequest() : base("request_cards") {
        }
    }
}
