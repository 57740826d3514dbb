/*
 * Holds three text fields and writes into them what its setters receive; the trophy count is the
 * only value formatted here, turned into text with int.ToString.
 */
using UnityEngine;

using TMPro;

namespace App.Ui
{
	public class LeaderboardPlayerStatusView : MonoBehaviour
	{
        [SerializeField]
        private TextMeshProUGUI leagueText = null;

        [SerializeField]
        private TextMeshProUGUI rankText = null;

        [SerializeField]
        private TextMeshProUGUI trophiesText = null;

        public void SetPlayerLeagueText(string text)
        {
            leagueText.text = text;
        }

        public void SetRankText(string text)
        {
            rankText.text = text;
        }

        public void SetTrophiesCount(int trophies)
        {
            trophiesText.text = trophies.ToString();
        }
	}
}
