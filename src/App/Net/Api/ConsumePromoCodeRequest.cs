/*
 * Sends a promo code as the consume_promo_code action and turns the reply into a
 * ConsumePromoCodeResponse holding the result plus any granted units, items and currency amounts.
 */
using System.Collections.Generic;
using System.Linq;
using App.Db;
using Newtonsoft.Json.Linq;

namespace App.Net.Api {

    public class ConsumePromoCodeRequest : ActionRequest {

        public string Code;

        public ConsumePromoCodeRequest() : base("consume_promo_code") {
        }

        public override ActionResponse ParseResponse(JObject data) {
            ConsumePromoCodeResponse response = new ConsumePromoCodeResponse();
            //get result..which will determine what else is available
            response.Result = DbConverter.ParseEnum(
				(string) data["Result"], ConsumePromoCodeResponse.Results.Invalid);

			// Units and Items are always created, so callers get an empty dictionary rather than
			// null when the reply omits them; each JSON property becomes a name-to-count entry.
			response.Units = new Dictionary<string, int>();
			if (data["Units"] != null)
				foreach (JProperty prop in data["Units"].ToList()) {
					response.Units.Add(prop.Name, (int) prop);
				}
					
            response.Items = new Dictionary<string, int>();
			if (data["Items"] != null)
				foreach (JProperty prop in data["Items"].ToList()) {
					response.Items.Add(prop.Name, (int) prop);
				}
            
			// Missing currency fields read as zero.
			response.SC = data["SC"] != null ? (int) data["SC"] : 0;
			response.HC = data["HC"] != null ? (int) data["HC"] : 0;
			response.Medals = data["Medals"] != null ? (int) data["Medals"] : 0;

            return response;
        }
    }
}
