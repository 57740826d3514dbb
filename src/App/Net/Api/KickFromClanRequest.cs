/*
 * Sends the key of the member to remove as kick_from_clan.
 */
namespace App.Net.Api {
    public class KickFromClanRequest : ActionRequest {
        public string MemberKey;

        public KickFromClanRequest() : base("kick_from_clan") {
        }
    }
}
