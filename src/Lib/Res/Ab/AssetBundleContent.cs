/*
 * Normalizes asset names to lower case and strips their file extension.
 */
namespace Lib.Res.Ab
{
	public class AssetBundleContent
	{
		public string[] AssetNames;
		
		public AssetBundleContent(string[] assetNames)
		{
			AssetNames = assetNames;
			for (int i=0; i<AssetNames.Length; ++i)
			{
				AssetNames[i] = AssetNames[i].ToLower();
				// Cuts at the extension's dot, so "Hero.Skin.prefab" becomes "hero.skin".
				int j = AssetNames[i].LastIndexOf('.');
				// The dot must come after the last slash, so "dir.v2/hero" keeps its folder dot
				// and stays whole.
				if (j != -1 && j > AssetNames[i].LastIndexOf('/'))
				{
					AssetNames[i] = AssetNames[i].Substring(0, j);
				}
			}
		}
	}
}
