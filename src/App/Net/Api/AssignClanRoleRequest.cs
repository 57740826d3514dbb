/*
 * Action request "assign_clan_role" giving a clan member key and the role to assign.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class AssignClanRoleRequest : ActionRequest
    {
        public string MemberKey;

        public string Role;

        public AssignClanRoleRequest()
            : base("assign_clan_role")
        {
        }
    }
}
