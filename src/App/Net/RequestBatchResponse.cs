/*
 * Parsed batch reply. ResponseCode and LastResponseId are always set; the remaining fields are
 * filled only for an "OK" reply.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace App.Net
{
    public class RequestBatchResponse
    {
        public string ResponseCode;
        public int LastResponseId;
        public string Key;
        public string SessionKey;
        public string World;
        public string Version;
        public DateTime Time;

        /// <summary>
        /// One entry of the reply's "reactions" array, with an Id and its raw detail object.
        /// </summary>
        public class Reaction
        {
            public int Id;
            public JObject Detail;
        }

        public JObject Data;

        public Dictionary<string, JObject> UserProfileUpdates;

        public JObject MatchProfileUpdates;
        public List<RequestBatchResponse.Reaction> Reactions;
    }
}
