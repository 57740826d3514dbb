/*
 * Pairs an action request and its Id with the callback for its reply; the callback is left out of
 * JSON.
 */
using System;
using Newtonsoft.Json;

namespace App.Net
{
    public class ActionOrder
    {
        public int Id;

        public ActionRequest Request;
        
        [JsonIgnore]
        public Action<ActionResponse> Handler;

    }
}
