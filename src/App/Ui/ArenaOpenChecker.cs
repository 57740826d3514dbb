/*
 * Checks a saved flag when the arena opens: if a league reward key exists, it deletes the key and
 * then opens the league transition window.
 */
using App.Usr;
using Lib.Ui.Evt;
using UnityEngine;

namespace App.Ui
{
    public class ArenaOpenChecker
    {
        public void PerformOnOpenPrechecks()
        {
            User currentUser = Root.Instance.Session.User;

            if (Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.LeagueReward))
            {
                // The key is deleted before the window opens, so the window appears once per saved
                // flag and not again on the next open.
                Root.Instance.DataSaver.DeleteKey(RCUiConfig.DataKey.LeagueReward);
                Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.LeagueTransitionWindow);
            }
        }
    }
}
