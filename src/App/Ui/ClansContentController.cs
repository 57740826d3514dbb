/*
 * Top-level controller of the clans screen. Load builds a ClansContentLoader and a ClansHandler,
 * wires the screen's buttons to the handler and the ClanChat events to the ChatController, then
 * loads the user's clan and opens the MyClan tab. Refresh runs a fresh loader, and the handler's
 * join, create and leave callbacks use it to redraw the screen after a server action. The list
 * methods forward to the view, and FillClansList also decides for each row whether its join button
 * works.
 */
using Lib.Ui;
using System.Collections.Generic;
using App.Net.Api;
using UnityEngine;

namespace App.Ui
{
    public class ClansContentController : MainFrameMiddleController
    {
        public ClanChat ClanChatEngine;
        [SerializeField] private ClansContentView view;
        [SerializeField] private BookmarkController clanBookmarks;
        [SerializeField] private ChatController chat;
        private ClansHandler handler;
        private ClansContentLoader loader;

        public ClansContentView View => view;

        public ClansHandler Handler => handler;

        public ClansContentLoader Loader => loader;

        public BookmarkController Bookmarks => clanBookmarks;

        public ChatController ChatController => chat;

        /// <summary>
        /// Set by the loader to the fetched clan, or to null when the user has none.
        /// </summary>
        public Clan CurrentClan { get; set; }

        public override void Load()
        {
            loader = new ClansContentLoader(this, Context.ResourceManager);
            handler = new ClansHandler(this);
            ConnectHandler();
            // The handler and its listeners are in place before loading, which connects the chat
            // engine to the ChatController wired here.
            loader.Load();
            clanBookmarks.SetOneBookMarkActive("MyClan");
        }

        public override void Refresh()
        {
            // Each refresh uses a new loader; the one kept in Loader is only the one built by
            // Load.
            new ClansContentLoader(this, Context.ResourceManager).Load();
        }

        public void ClearClanMemberList()
        {
            view.ClearMemberList();
        }
        
        public void ClearClansList()
        {
            view.ClearClansList();
        }

        public void AddClanMemberToList(ClanMember clanMember)
        {
            view.AddClanMemberToList(clanMember);
        }

        public void FillClansList(List<ClanDetail> clanDetails)
        {
            view.ClearClansList();
            string clanKey = Root.Instance.Session.User.ClanKey;
            for (int i = 0; i < clanDetails.Count; i++) {
                ClanDetail clanDetail = clanDetails[i];
                view.AddClanToList(clanDetail);
                // The row for the user's own clan gets a non-interactable join button, and every
                // other row joins its own Key. clanDetail is declared inside the loop, so each
                // listener captures its own row.
                if (clanKey != clanDetail.Key) {
                    clanDetail.JoinBtn.onClick.AddListener(() => { 
                        handler.OnJoinClan(clanDetail.Key); 
                    });
                } else {
                    clanDetail.JoinBtn.Interactable = false;
                }
            }
        }

        public void FillClanMemberList(List<ClanMember> clanMembers)
        {
            view.ClearMemberList();
            clanMembers.ForEach(x =>
            {
                view.AddClanMemberToList(x);
            });
        }

        void ConnectHandler() {
            View.MyClan.LeaveBtn.onClick.AddListener(handler.OnLeaveClan);
            View.MyClan.GiveClansBtn.onClick.AddListener(handler.OnGiveClans);
            View.MyClan.CreateClanBtn.onClick.AddListener(handler.OnCreateClanBtnClick);
            View.SearchClan.SearchBtn.onClick.AddListener(handler.OnClanSearch);
            // From here on, message updates, connects and disconnects on the chat engine reach the
            // ChatController.
            ClanChatEngine.OnMessagesUpdate += ChatController.SyncWithMessages;
            ClanChatEngine.OnConnectedToClan += ChatController.ConnectToClan;
            ClanChatEngine.OnDisconnectedFromClan += ChatController.DisconnectFromClan;
        }
    }
}
