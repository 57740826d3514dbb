/*
 * Replaces every team with the request's teams, each turned into a slot-to-id map. It then
 * recomputes team power from team 0's non-null members and returns an empty response.
 */
using System.Linq;
using App.Db;
using App.Net.Api;
using App.Usr;
using App.Usr.Data;

namespace App.Net.Server.Methods
{
    public static class UpdateTeamHandler
    {
        public static ActionResponse Process(IEditableUser user, ActionRequest request, int timestamp)
        {
            var updateTeamRequest = (UpdateTeamRequest)request;

            // ToDictionary throws ArgumentException when a team lists the same slot twice.
            user.Profile.Cards.Teams = updateTeamRequest.Teams.Select(x => x.ToDictionary(y => y.Slot, y => y.Id)).ToList();
            user.Profile.TeamPower = user.Data.Utils.CalculateTeamPower(user.Profile.Cards.GetAsTeam(0).Where(x => x != null).ToList());
            return new EmptyResponse();
        }
    }
}
