/*
 * Set to true when the reply's userNick value is anything other than OK.
 */
namespace App.Net.Api {
    public class UpdateUserAvatarResponse : ActionResponse {
        public bool NickRejected;
    }
}
