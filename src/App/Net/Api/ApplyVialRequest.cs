/*
 * Action request "apply_vial" that names the vial to apply by its id.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class ApplyVialRequest : ActionRequest
    {
        public string VialId;

        public ApplyVialRequest()
            : base("apply_vial")
        {
        }
    }
}
