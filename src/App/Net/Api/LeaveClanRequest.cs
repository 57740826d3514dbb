/*
 * The leave_clan action, which carries no fields.
 */
namespace App.Net.Api {
    public class LeaveClanRequest : ActionRequest {


        public LeaveClanRequest() : base("leave_clan") {
        }
    }
}
