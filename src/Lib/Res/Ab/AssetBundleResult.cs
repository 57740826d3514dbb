/*
 * Holds what ExistsAssetBundle found: the bundle, the matching asset name and the cache state.
 */
namespace Lib.Res.Ab
{
    public class AssetBundleResult
    {
        public string BundleName;
        public string AssetName;
        public bool Cached;
    }
}
