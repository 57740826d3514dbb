/*
 * Sends the key of the clan to join as join_clan.
 */
namespace App.Net.Api {
    public class JoinClanRequest : ActionRequest {
        public string Key;

        public JoinClanRequest() : base("join_clan") {
        }
    }
}
