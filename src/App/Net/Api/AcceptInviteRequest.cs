/*
 * Action request "accept_invite", carrying the inviter's identifier in Inviter.
 */
namespace App.Net.Api
{
    public class AcceptInviteRequest : ActionRequest
    {
        public string Inviter;

        public AcceptInviteRequest() : base("accept_invite")
        {
        }
    }
}
