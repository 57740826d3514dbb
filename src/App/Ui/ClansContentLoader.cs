/*
 * Fills the clans screen from server data. Load reads the user's clan key. With a key it shows the
 * has-clan container, fetches the clan, writes its name, total trophies, member rows and
 * CurrentClan, then connects the chat engine. Without one it shows the no-clan container, clears
 * the members and disconnects the chat. The other methods create rows from the view's prefabs and
 * fill them with 1-based positions; ClansHandler uses GetInitializedClansItems for search results.
 */
using App.Net.Api;
using App.Usr.Data;
using Lib.Res;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace App.Ui
{
    public class ClansContentLoader
    {
        protected IResourceManager res;
        private ClansContentController clansController;

        public ClansContentLoader(ClansContentController clansController, IResourceManager res)
        {
            this.clansController = clansController;
            this.res = res;
        }

        public void Load()
        {
            string clanKey = Root.Instance.Session.User.ClanKey;
            // Null and empty keys both count as having no clan.
            bool hasClan = !string.IsNullOrEmpty(clanKey);
            clansController.View.MyClan.HasClanContainer.gameObject.SetActive(hasClan);
            clansController.View.MyClan.NoClanContainer.gameObject.SetActive(!hasClan);
            if (hasClan) {
                ClansUtils.GetClanInfo(clanKey, (clan) => {
                    clansController.View.MyClan.NameTxt.text = clan.Name;
                    // Total trophies is the sum over all members of the sum of their
                    // LastKnownTrophies values. Example: one member with values 100 and 50 and
                    // another with 30 show 180.
                    clansController.View.MyClan.TrophiesTxt.text = clan.Members
                        .Sum(x => x.LastKnownTrophies.Values.Sum()).ToString();
                    // Icon
                    clansController.View.MyClan.Image.sprite = Root.Instance.UiManager.Resources.GetSprite("pvp_leagues", "League_Gold");
                    List<ClanMember> clanMemberDetails = GetInitializedMemberItems(clan.Members);
                    clansController.FillClanMemberList(clanMemberDetails);
                    clansController.CurrentClan = clan;
                    // The chat connects only after CurrentClan is set and the member list is
                    // filled.
                    clansController.ClanChatEngine.ConnectToClan(clan);
                });
            } else {
                clansController.ClearClanMemberList();
                clansController.ClanChatEngine.DisconnectFromClan();
                clansController.CurrentClan = null;
            }
        }

        public List<ClanDetail> GetInitializedClansItems(List<ClanOverview> clansOverview)
        {
            List<ClanDetail> tmpList = new List<ClanDetail>();
            // i + 1 gives positions starting at 1, so the first overview shows as "1.".
            for (int i = 0; i < clansOverview.Count; i++) {
                ClanDetail clanDetail = CreateClanDetail();
                FillClanDetail(i + 1, clansOverview[i], clanDetail);
                tmpList.Add(clanDetail);
            }
            return tmpList;
        }

        public List<ClanMember> GetInitializedMemberItems(List<UserInfo> friends)
        {
            List<ClanMember> tmpList = new List<ClanMember>();
            for (int i = 0; i < friends.Count; i++) {
                ClanMember clanMember = CreateClanMember();
                FillClanMember(i + 1, friends[i], clanMember);
                tmpList.Add(clanMember);
            }
            return tmpList;
        }

        public ClanMember CreateClanMember() {
            // Instantiates the member row prefab and returns its ClanMember; the copy stays
            // unparented until the view adds it.
            return GameObject.Instantiate(clansController.View.MyClan.FriendItemPrefab).GetComponent<ClanMember>();
        }

        public ClanDetail CreateClanDetail() {
            return GameObject.Instantiate(clansController.View.SearchClan.ClanItemPrefab).GetComponent<ClanDetail>();
        }

        public void FillClanMember(int pos, UserInfo friend, ClanMember clanMember)
        {
            clanMember.MemberPositionTxt.text = pos + ".";
            // An empty or null Name falls back to the user Id.
            clanMember.MemberNameTxt.text = string.IsNullOrEmpty(friend.Name) ? friend.Id : friend.Name;
            clanMember.MemberTrophiesTxt.text = friend.LastKnownTrophies.Values.Sum().ToString();
        }

        public void FillClanDetail(int pos, ClanOverview clanOverview, ClanDetail clanDetail)
        {
            // Key is kept on the row so FillClansList can compare it with the user's clan and bind
            // the join button.
            clanDetail.Key = clanOverview.Key;
            clanDetail.PositionTxt.text = pos + ".";
            clanDetail.CountryTxt.text = clanOverview.Country;
            clanDetail.MemberCount.text = clanOverview.MemberCount.ToString();
            clanDetail.Name.text = clanOverview.Name;
        }
    }
}
