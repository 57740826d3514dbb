/*
 * Holds the recovery error, if any, and the returned session keys.
 */
namespace App.Net.Api {
    public class RecoverAccountResponse : ActionResponse {
        public string Error;
        public string UseKey;
        public string UseSessionKey;
        public int LastResponseKey;
    }
}
