/*
 * Action request "apply_cheat" with two unlock switches and a test mission party value.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class ApplyCheatRequest : ActionRequest
    {
        public bool UnlockInbox;
        public bool UnlockContent;
        public string TestMissionParty;

        public ApplyCheatRequest()
            : base("apply_cheat")
        {
        }
    }
}
