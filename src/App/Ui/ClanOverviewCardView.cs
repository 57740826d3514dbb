/*
 * Shows a clan's name and member count on a search result card; ClanOverviewCardController wires
 * BtnShow.
 */
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;
using App.Net.Api;

namespace App.Ui
{
    public class ClanOverviewCardView : MonoBehaviour
    {
        public CButton BtnShow;

        [SerializeField]
        private Text lblClanName, lblMembers;

        public void Init(ClanOverview clanOverview)
        {
            lblClanName.text = clanOverview.Name;
            lblMembers.text = clanOverview.MemberCount.ToString();
        }
    }
}
