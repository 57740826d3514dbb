/*
 * Handler for "apply_cheat" that returns an EmptyResponse without reading the request or changing
 * the user.
 */
using App.Net.Api;
using App.Usr;

namespace App.Net.Server.Methods
{
    public static class ApplyCheatHandler
    {
        public static ActionResponse Process(IEditableUser user, ActionRequest request, int timestamp)
        {
            return new EmptyResponse();
        }
    }
}
