/*
 * Envelope serialized and posted by ServerConnection: keys, version, request Id and the list of
 * actions.
 */
using System.Collections.Generic;

namespace App.Net
{
    public class RequestBatch
    {
        public string Key;
        public string SessionKey;
        public List<ActionRequest> Actions = new List<ActionRequest>();
        public int RequestId;
        public string Version;
    }
}
