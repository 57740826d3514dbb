/*
 * View of the clans screen, split into a MyClan section for the user's own clan and a SearchClan
 * section for search results. Each section exposes its prefab, texts, buttons and containers, and
 * the view clears or appends rows in those containers. Rows are placed through their own
 * SetParent, which resets scale, position and anchors.
 */
using System;
using Lib.Ui;
using Lib.Ui.Comp;
using Lib.Vis;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ClansContentView : MainFrameMiddleView
    {
        private BookmarkController MainTabs;
        public MyClanSection MyClan;
        public SearchClanSection SearchClan;

        public void ClearMemberList() {
            // Destroy takes effect at the end of the frame, so childCount stays the same while the
            // loop destroys each child.
            for (int i = 0; i < MyClan.MembersContainer.childCount; i++) {
                Destroy(MyClan.MembersContainer.GetChild(i).gameObject);
            }
            MyClan.MembersContainer.Clear();
        }

        public void ClearClansList() {
            for (int i=0;i<SearchClan.ClansContainer.childCount;i++) {
                Destroy(SearchClan.ClansContainer.GetChild(i).gameObject);
            }
            SearchClan.ClansContainer.Clear();
        }

        public void AddClanMemberToList(ClanMember clanMember, int index = -1)
        {
            clanMember.SetParent(MyClan.MembersContainer);
            // The default -1 leaves the row last; any other index moves it to that sibling
            // position.
            if (index != -1) {
                clanMember.transform.SetSiblingIndex(index);
            }
        }

        public void AddClanToList(ClanDetail clanDetail, int index = -1)
        {
            clanDetail.SetParent(SearchClan.ClansContainer);
            if (index != -1) {
                clanDetail.transform.SetSiblingIndex(index);
            }
        }

        /// <summary>
        /// Serializable lets Unity show and store the section's fields as a nested group on this
        /// component.
        /// </summary>
        [Serializable]
        public class MyClanSection
        {
            public GameObject FriendItemPrefab;
            public Text NameTxt;
            public Text TrophiesTxt;
            public Image Image;
            public Button LeaveBtn;
            public CButton CreateClanBtn;
            public CButton GiveClansBtn;
            public RectTransform MembersContainer;
            public RectTransform HasClanContainer;
            public RectTransform NoClanContainer;
        }
        [Serializable]
        public class SearchClanSection
        {
            /// <summary>
            /// Prefab instantiated by ClansContentLoader.CreateClanDetail for each result row.
            /// </summary>
            public GameObject ClanItemPrefab;
            public CButton SearchBtn;
            public InputField SearchIF;
            /***
             * Content area where the clan search results are shown.
             * This will actually host the clan items themselves.
             */
            public RectTransform ClansContainer;
        }

    }

}
