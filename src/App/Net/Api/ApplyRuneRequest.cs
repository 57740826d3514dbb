/*
 * Action request "apply_rune" naming a unit, a list of rune ids and a list of counts.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace App.Net.Api
{
    public class ApplyRuneRequest : ActionRequest
    {
        public List<string> RuneIds;
        public List<int> Counts;
        public string UnitId;

        public ApplyRuneRequest()
            : base("apply_rune")
        {
        }
    }
}
