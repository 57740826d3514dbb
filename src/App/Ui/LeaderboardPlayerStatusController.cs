/*
 * Fills the player status panel from three values: the league index is shown one-based after its
 * localized label, the rank follows its label, and trophies pass straight through.
 */
using UnityEngine;

namespace App.Ui
{
    public class LeaderboardPlayerStatusController : MonoBehaviour
    {
        [SerializeField]
        private LeaderboardPlayerStatusView view = null;

        public void Init(int playerLeagueIndex, int playerRank, int playerTrophies)
        {
            view.SetPlayerLeagueText(Root.Instance.Text.GetText("STR_PVP_YOUR_LEAGUE") + " " + (playerLeagueIndex + 1));
            view.SetRankText(Root.Instance.Text.GetText("STR_PVP_YOUR_RANK") + playerRank);
            view.SetTrophiesCount(playerTrophies);
        }
    }
}
