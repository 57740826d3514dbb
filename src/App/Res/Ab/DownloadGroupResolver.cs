/*
 * Resolvers decide which asset bundles may be downloaded. They compare a bundle's download group,
 * read from external info and 0 when absent, with an active group. The active group is 1 after the
 * second tutorial flow finishes and 0 before.
 */
using App;
using App.Net;
using Lib.Res.Ab;
using Lib.Anal;

namespace App.Res.Ab
{
	public class DownloadGroupResolver : IDownloadGroupResolver
	{
		private Session session;
		private IAssetBundleManager abManager;

		public DownloadGroupResolver(Session session, IAssetBundleManager abManager)
		{
			this.session   = session;
			this.abManager = abManager;
		}

		/// <summary>
		/// Allows any group up to the active one. Example: before the tutorial ends, a group 1
		/// bundle fails because 1 &lt;= 0 is false.
		/// </summary>
		public bool CanBeDownloaded(string abName)
		{
			AssetBundleExternalInfo externalInfo = null;
			bool ext = abManager.AssetBundleExternalInfo.TryGetValue(abName, out externalInfo);
			int  downloadGroup = 0;

			if (ext) downloadGroup = externalInfo.DownloadGroup;

			return downloadGroup <= ActiveGroup();
		}

		public int ActiveGroup()
		{
			if (Root.Instance.UiManager.Tutorial.FlowV2.IsTutV2Finished()) return 1;

			return 0;
		}
	}

	/// <summary>
	/// Admits every bundle whatever its group.
	/// </summary>
	public class DownloadGroupResolver_AllAtOnce : IDownloadGroupResolver
	{
		public bool CanBeDownloaded(string abName)
		{
			return true;
		}

		public int ActiveGroup()
		{
			return 999;
		}
	}

	public class DownloadGroupResolver_NextGroup : IDownloadGroupResolver
	{
		private Session session;
		private IAssetBundleManager abManager;

		public DownloadGroupResolver_NextGroup(Session session, IAssetBundleManager abManager)
		{
			this.session   = session;
			this.abManager = abManager;
		}

		/// <summary>
		/// Allows only the group just above the active one. While the tutorial is unfinished only
		/// group 1 passes, and groups 0 and 2 do not.
		/// </summary>
		public bool CanBeDownloaded(string abName)
		{
			AssetBundleExternalInfo externalInfo = null;
			bool ext = abManager.AssetBundleExternalInfo.TryGetValue(abName, out externalInfo);
			int  downloadGroup = 0;

			if (ext) downloadGroup = externalInfo.DownloadGroup;

			return downloadGroup == ActiveGroup() + 1;
		}

		public int ActiveGroup()
		{
			if (Root.Instance.UiManager.Tutorial.FlowV2.IsTutV2Finished()) return 1;

			return 0;
		}
	}
}
