/*
 * Server action request "abandon_profile", with no fields of its own.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class AbandonProfileRequest : ActionRequest
    {
        public AbandonProfileRequest()
            : base("abandon_profile")
        {
        }
    }
}
