namespace App.Res.Ab
{
	public static class AssetBundleConfig
	{
		/// <summary>
		/// Root address for bundle downloads, kept without a trailing slash; a start or a test may
		/// point it elsewhere.
		/// </summary>
		public static string Url = "https://storage.example/game-storage-live/AssetBundles";

		/// <summary>
		/// Root address of the remote images (events, messages, offers), kept without a trailing slash;
		/// a start or a test may point it elsewhere.
		/// </summary>
		public static string RemoteDataUrl = "https://storage.example/game-storage-live/RemoteData";
	}
}
