namespace App.Res.Ab
{
	public static class AssetBundleConfig
	{
		/// <summary>
		/// Root address for bundle downloads, kept without a trailing slash.
		/// </summary>
		public static readonly string Url = "https://storage.example/game-storage-live/AssetBundles";

		/// <summary>
		/// Root address of the remote images (events, messages, offers), kept without a trailing slash.
		/// </summary>
		public static readonly string RemoteDataUrl = "https://storage.example/game-storage-live/RemoteData";
	}
}
