/*
 * Sends name, country and icon as a create_clan action and adds no response parsing of its own.
 */
namespace App.Net.Api {
    public class CreateClanRequest : ActionRequest {
        public string Name;
        public string Country;
        public string Icon;

        public CreateClanRequest() : base("create_clan") {
        }
    }
}
