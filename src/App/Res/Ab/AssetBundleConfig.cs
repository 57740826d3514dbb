namespace App.Res.Ab
{
	public static class AssetBundleConfig
	{
		/// <summary>
		/// Root address for bundle downloads, kept without a trailing slash.
		/// </summary>
		public static readonly string Url = "https://storage.example/game-storage-live/AssetBundles";
	}
}
