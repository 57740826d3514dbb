/*
 * Asks for a PvP opponent in an arena, optionally refreshed, and reads the reply's candidate into
 * a UserInfo.
 */
using App.Usr.Data;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class GetPvpCandidateRequest : ActionRequest {
        public string Arena;
        public bool Refresh;

        public GetPvpCandidateRequest() : base("get_pvp_candidate") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            // The whole candidate object goes to UserUpdater.ReadUserInfo, the same reader used
            // for clan members and friends.
            return new GetPvpCandidateResponse {
                Candidate = UserUpdater.ReadUserInfo(data["candidate"]),
            };
        }
    }

    public class GetPvpCandidateResponse : ActionResponse {
        public UserInfo Candidate;
    }
}
