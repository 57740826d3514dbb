/*
 * Carries the size, download group, asset list and hashes of one asset bundle.
 */
using System.Collections.Generic;

namespace Lib.Res.Ab
{
	public class AssetBundleExternalInfo
	{
		public long Size;
		public int DownloadGroup;
		public string AssetHash;
		public string TypeTreeHash;
		public List<string> Assets;
		/// <summary>
		/// The hashes are not set here and stay null until assigned.
		/// </summary>
		public AssetBundleExternalInfo(int size, int downloadGroup, List<string> assets)
		{
			Size =  size;
			DownloadGroup = downloadGroup;
			Assets = assets;
		}
	}
}
