/*
 * Sends a message index as the donate_cards action.
 */
namespace App.Net.Api {
    public class DonateCardsRequest : ActionRequest {
        public string MessageIndex;

        public DonateCardsRequest() : base("donate_cards") {
        }
    }
}
