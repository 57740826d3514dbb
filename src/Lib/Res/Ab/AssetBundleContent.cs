namespace Lib.Res.Ab
{
	public class AssetBundleContent
	{
		public string[] AssetNames;
		
		public AssetBundleContent(string[] assetNames)
		{
			// The caller's array is changed in place, not copied.
			AssetNames = assetNames;
			for (int i=0; i<AssetNames.Length; ++i)
			{
				AssetNames[i] = AssetNames[i].ToLower();
				// Cuts at the first dot, so "Hero.Skin.prefab" becomes "hero".
				int j = AssetNames[i].IndexOf('.');
				if (j != -1)
				{
					AssetNames[i] = AssetNames[i].Substring(0, j);
				}
			}
		}
	}
}
