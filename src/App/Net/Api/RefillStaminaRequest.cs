/*
 * The refill_stamina action, sent with no fields.
 */
namespace App.Net.Api {
    public class RefillStaminaRequest : ActionRequest {
        public RefillStaminaRequest() : base("refill_stamina") {
        }
    }
}
