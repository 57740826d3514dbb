/*
 * Sends the list of experiment names and reads the reply's experiments object into a name-to-flag
 * dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class GetExperimentsRequest : ActionRequest {
        public List<string> Experiments;
    
        public GetExperimentsRequest() : base("get_experiments") {}
    
        public override ActionResponse ParseResponse(JObject data) {
            GetExperimentsResponse response = new GetExperimentsResponse();
            JObject experiments = (JObject) data["experiments"];
            response.experiments = new Dictionary<string, bool>();
            // Each property value is converted to bool; an object with no properties gives an
            // empty dictionary.
            foreach (KeyValuePair<string, JToken> experiment in experiments) {
                response.experiments.Add(experiment.Key, experiment.Value.Value<bool>());
            }
            return response;
        }
    }
}
