using UnityEngine;
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    /// <summary>
    /// Action "claim_free_gems" with Platform and PackageType strings.
    /// </summary>
    public class ClaimFreeGems : ActionRequest
    {
        public string Platform;
        public string PackageType;

        public ClaimFreeGems()
            : base("claim_free_gems")
        {
        }
    }
}
