/*
 * Holds session keys and user type from a Facebook login, plus the id, name and level of a
 * previous user.
 */
namespace App.Net.Api {
    public class FacebookLoginResponse : ActionResponse {
        public string UseKey;
        public string UseSessionKey;
        public string UserType;
        public int LastResponseKey;
		public bool NeedsDecision;
		public string PreviousUserId;
		public string PreviousUserName;
		public int PreviousUserLevel;
    }
}
