/*
 * Holds one asset bundle's name with its file hash, type tree hash and CRC.
 */
namespace Lib.Res.Ab
{
    public class SubManifestContent
    {
        public string AssetBundleName;
        public string AssetFileHash;
        public string TypeTreeHash;
        public string CRC;
    }
}
