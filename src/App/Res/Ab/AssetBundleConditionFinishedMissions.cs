/*
 * Allows contact with the asset server only once the session user's completed missions include the
 * mission id given at construction.
 */
namespace App.Res.Ab
{
	public class AssetBundleConditionFinishedMissions : IAssetBundlesCondition
	{
		private string missionId;

		public AssetBundleConditionFinishedMissions(string missionId)
		{
			this.missionId = missionId;
		}

		public bool CanContactAssetServer(Net.Session session)
		{
			return session.User.Progress.CompletedMissions.ContainsKey(missionId);
		}
	}
}
