/*
 * Sends user_info with the client version, the bundle code as text and the test flag, all read
 * from Version_Platform when the request is built.
 */
using Newtonsoft.Json.Linq;

namespace App.Net.Api {
    public class UserInfoRequest : ActionRequest {

        public string ClientVersion;
		public string ClientBundleCode;
		public bool Test;

        public UserInfoRequest() : base("user_info") {
            ClientVersion = Version_Platform.Version();
			ClientBundleCode = Version_Platform.BundleCode().ToString();
			Test = Version_Platform.Test();
        }
    }
}
