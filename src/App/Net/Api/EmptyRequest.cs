/*
 * An action named empty that carries no fields of its own.
 */
namespace App.Net.Api {
    public class EmptyRequest : ActionRequest {
        public EmptyRequest() : base("empty") {
        }
    }
}
