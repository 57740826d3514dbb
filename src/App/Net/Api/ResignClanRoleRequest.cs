/*
 * The resign_clan_role action, sent with no fields.
 */
namespace App.Net.Api {
    public class ResignClanRoleRequest : ActionRequest {


        public ResignClanRoleRequest() : base("resign_clan_role") {
        }
    }
}
