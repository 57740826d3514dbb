/*
 * Shows one clan's name, its member count and a scrolling list of member cards. When the viewing
 * user belongs to this clan, it also shows a chat panel. Init builds one card per member and
 * compares the user's clan key with the clan's key to choose between the join button and the chat
 * controls. Chat is kept current by a coroutine that, every second, asks the server's polling
 * endpoint for a timestamp. It fetches the full message list again only when that timestamp
 * differs from chatLastUpdatedTimestamp, which both RefreshChat and the poll write.
 */
using Lib.Ui;
using UnityEngine;
using App.Net.Api;
using System.Collections;
using System.Collections.Generic;
using App.Net;

namespace App.Ui
{
    public class ClanDetailsController : WindowController
    {
        private Clan clan;

        [SerializeField]
        private GameObject friendCardParrentRes;
        private List<FriendCardParrentController> friendsCntrs;

        private ClanDetailsView clanDetailsView;

        private long chatLastUpdatedTimestamp;
        private IEnumerator pollingCouroutine;

        protected override void Awake()
        {
            base.Awake();
            clanDetailsView = GetComponent<ClanDetailsView>();
            friendsCntrs = new List<FriendCardParrentController>();
        }


        public override void Init(object param)
        {
            // This is a direct cast, so a parameter of another type throws InvalidCastException.
            clan = (Clan)param;
            clanDetailsView.Init();
            clanDetailsView.lblClanName.text = clan.Name;
            clanDetailsView.lblClanMembers.text = "Clan members: " + clan.Members.Count;
            clanDetailsView.BtnJoinClan.onClick.AddListener(() =>
            {
                Root.Instance.UiManager.ShowNetActionLoading();
                Root.Instance.Session.User.Actions.JoinClan(clan.Key, (resp) =>
                    {
                        Root.Instance.UiManager.HideNetActionLoading();
                        // After a successful join, only this window is closed.
                        Root.Instance.UiManager.WindowManager.CloseWindow(Name);
                    });
            });

            clanDetailsView.BtnBack.BackKeyClick = true;
            clanDetailsView.BtnBack.InjectUiContext(Context);
            clanDetailsView.BtnBack.onClick.AddListener(() =>
                {
                    Context.WindowManager.CloseWindow(Name);
                });

            foreach( var memberInfo in clan.Members)
            {
                // Each member gets its own card instance, named by the member id, and its
                // controller is kept in friendsCntrs.
                GameObject item = Instantiate(friendCardParrentRes);
                item.name = memberInfo.Id;
                FriendCardParrentController cntr = item.GetComponent<FriendCardParrentController>();
                cntr.InjectUiContext(Context);
                cntr.Init(FriendCardParrentController.CardType.SOCIAL, memberInfo, true, false, null, null, null, null, null);
                clanDetailsView.MembersScrollView.AddItem(item);
                friendsCntrs.Add(cntr);
            }

            // The scroll view is initialised only after every member card has been added to it.
            clanDetailsView.MembersScrollView.Init();

            // Membership decides the layout. A member sees the chat and no join button, anyone
            // else sees the join button and no chat input, and polling starts only for members.
            if(Root.Instance.Session.User.ClanKey == clan.Key)
            {
                clanDetailsView.BtnJoinClan.gameObject.SetActive(false);

                clanDetailsView.BtnSendMessage.onClick.AddListener(() =>
                    {
                        // The response is ignored and the chat label is not touched here. A sent
                        // message appears only when a later poll sees a changed timestamp and
                        // calls RefreshChat.
                        Root.Instance.Session.User.Actions.SendClanChatMessage(clanDetailsView.InputChatMessage.text, (resp) =>
                            {
                            });
                        // The input is cleared inside the click handler, without waiting for the
                        // send callback.
                        clanDetailsView.InputChatMessage.text = string.Empty;
                    });

                InitializeChat();
            }
            else
            {
                clanDetailsView.BtnSendMessage.gameObject.SetActive(false);
                clanDetailsView.InputChatMessage.gameObject.SetActive(false);
            }
        }

        private void InitializeChat()
        {
            // One immediate fetch fills the chat, and the coroutine, stored in pollingCouroutine,
            // keeps it current.
            RefreshChat();

            pollingCouroutine = Polling();
            StartCoroutine(pollingCouroutine);
        }

        private void RefreshChat()
        {
            Root.Instance.Session.User.Actions.GetClanChat((resp) =>
                {
                    // The whole chat text is rebuilt from the full message list on each fetch, one
                    // text payload per line. For example, messages hi and yo give hi\nyo\n.
                    string messages = string.Empty;
                    
                    resp.Messages.ForEach((message) =>
                        {
                            messages += message.Payload["text"] + "\n";
                        });

                    clanDetailsView.lblChatContent.text = messages;
                    // Storing the server timestamp lets the next poll skip a fetch while nothing
                    // has changed.
                    chatLastUpdatedTimestamp = resp.LastUpdateTimestamp;
                });
        }

        IEnumerator Polling()
        {
            while (true)
            {
                // The wait comes before each check, and each check finishes its request before the
                // next wait starts, so poll requests never overlap.
                yield return new WaitForSeconds(1f);
                yield return CheckChatMessages();
            }
        }

        IEnumerator CheckChatMessages()
        {
            var www = new WWW(ServerConnection.ServerURL + "/clanchatpolling?key=" + clan.Key);
            yield return www;

            // The poll response must be a bare integer; a failed request or any other text skips
            // this pass.
            long timestampFromServer;
            if (!string.IsNullOrEmpty(www.error) || !long.TryParse(www.text, out timestampFromServer))
            {
                yield break;
            }

            // Any difference counts as a change, higher or lower. For example, a stored 100 with a
            // server value of 105 triggers a refresh, while 100 and 100 do not.
            if(timestampFromServer != chatLastUpdatedTimestamp)
            {
                // The timestamp is updated before the fetch so the next poll does not refetch
                // while this fetch is pending. The RefreshChat callback later overwrites it with
                // the value returned by the full fetch.
                chatLastUpdatedTimestamp = timestampFromServer;
                RefreshChat();
            }
        }
    }
}
