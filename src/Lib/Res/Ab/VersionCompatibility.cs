using Lib;
using System.Collections.Generic;
using System.Linq;

namespace Lib.Res.Ab
{
    /// <summary>
    /// Used to check if an appCode is compatible with an AssetBundle
    /// </summary>
	public class VersionCompatibility
    {
        private Dbg.BaseLog log;
        public Dictionary<int, List<int>> List = new Dictionary<int, List<int>>();

        public VersionCompatibility(Dbg.BaseLog log)
        {
            this.log = log;
        }

        /// <summary>
        /// Finds the matching ABCode with the higehest compatibility level
        /// </summary>
        /// <returns>The asset bundle code for.</returns>
        /// <param name="appCode">App code.</param>
        public KeyValuePair<int, string> GetAssetBundleCodeFor(int appCode)
        {
            // -1 means no compatible bundle code, and msg then explains why.
            int abCode = -1;
            string msg = null;
            if (List.ContainsKey(appCode))
            {
                // Max throws InvalidOperationException when the list for this app code is empty.
                abCode = List[appCode].Max();
            }
            else
            {
                msg = "No compatible assetBundle found for appCode " + appCode;
            }
            // Key is the highest listed bundle code; value is null on success or an error message
            // otherwise, for example app code 12 with list [3, 7] gives (7, null).
            return new KeyValuePair<int, string>(abCode, msg);
        }
    }
}
