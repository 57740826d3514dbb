/*
 * Maps each experiment name to its boolean flag from the server.
 */
using System.Collections.Generic;

namespace App.Net.Api {
    public class GetExperimentsResponse : ActionResponse {
        public Dictionary<string, bool> experiments;
    }
}
