/*
 * Pairs a loaded asset bundle with its name and its Hash128 value.
 */
using UnityEngine;

namespace Lib.Res.Ab
{
	public class AssetBundleRef
	{
		public AssetBundle AssetBundle;
		public Hash128 Hash;
		public string Name;
		
		public AssetBundleRef(string name, Hash128 hash, AssetBundle assetBundle)
		{
			Name = name;
			Hash = hash;
			AssetBundle = assetBundle;
		}
	}
}
