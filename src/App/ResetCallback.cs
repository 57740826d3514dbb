/*
 * Resets the player: Do clears user progress, the tutorial and the asset bundle cache, then
 * deletes saved UI and mission keys.
 */
using Lib;

namespace App
{
	public static class ResetCallback
	{
		public static void Do()
		{			
			Root.Instance.Session.User.ResetProgress();
			Root.Instance.UiManager.Tutorial.Reset();
			Root.Instance.Res.ABundles.CleanBundleCache();
			DeleteSavedData();
		}

        /// <summary>
        /// Only the listed keys are removed. Other saved values, such as the session key, the
        /// options and the notification flag, remain.
        /// </summary>
        public static void DeleteSavedData()
        {
            Root.Instance.DataSaver.DeleteKey("LastPlayedAnimMission");
            Root.Instance.DataSaver.DeleteKey("LastFinishedMission");
            Root.Instance.DataSaver.DeleteKey("SelectedMission");
            Root.Instance.DataSaver.DeleteKey("LastMessageIdRead");
            Root.Instance.DataSaver.DeleteKey("IngameAssetsCheckPerformed");
            Root.Instance.DataSaver.DeleteKey(App.Ui.RCUiConfig.DataKey.LeagueReward);
            Root.Instance.DataSaver.DeleteKey(App.Ui.RCUiConfig.DataKey.SeenChangeName);
            Root.Instance.DataSaver.DeleteKey(App.Ui.RCUiConfig.DataKey.SeenQuests);            
        }
	}
}
