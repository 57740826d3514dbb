/*
 * Keeps the chat of one clan up to date and reports changes through three delegate fields.
 * ConnectToClan fetches the whole chat at once, then starts a coroutine that asks the polling
 * endpoint each second for the chat's last-update timestamp. When that timestamp differs from the
 * stored one, the full chat is fetched again and passed to OnMessagesUpdate. DisconnectFromClan
 * stops the polling and raises OnDisconnectedFromClan.
 */
using App.Net;
using App.Net.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
    public class ClanChat : MonoBehaviour
    {
        public Action<List<ClanChatMessage>> OnMessagesUpdate;
        public Action<Clan> OnConnectedToClan;
        public Action OnDisconnectedFromClan;

        private Coroutine pollingCouroutine;
        private Clan clan;
        /// <summary>
        /// Timestamp from the latest full chat response or poll, compared on each poll to decide
        /// whether to refetch.
        /// </summary>
        private long chatLastUpdatedTimestamp;

        public void DisconnectFromClan() {
            clan = null;
            if (pollingCouroutine != null) {
                StopCoroutine(pollingCouroutine);
            }
            if (OnDisconnectedFromClan != null) {
                OnDisconnectedFromClan();
            }
        }

        public void ConnectToClan(Clan clan) {
            if (clan != null) {
                // Stops any running poll and raises the disconnect event before the new clan's
                // connect event.
                DisconnectFromClan();
            }
            this.clan = clan;
            RefreshChat();
            pollingCouroutine = StartCoroutine(Polling());
            if (OnConnectedToClan != null) {
                OnConnectedToClan(clan);
            }
        }

        private void RefreshChat() {
            Root.Instance.Session.User.Actions.GetClanChat((resp) => {
                if (OnMessagesUpdate != null) {
                    OnMessagesUpdate(resp.Messages);
                }
                // The timestamp is stored only after the listeners have received the messages.
                chatLastUpdatedTimestamp = resp.LastUpdateTimestamp;
            });
        }

        private IEnumerator Polling() {
            while(true) {
                yield return new WaitForSeconds(1);
                // Waiting on the nested coroutine keeps the next one-second pause from starting
                // until the request is done.
                yield return CheckChatMessages();
            }
        }

        private IEnumerator CheckChatMessages() {
            WWW www = new WWW(ServerConnection.ServerURL + "/clanchatpolling?key=" + clan.Key);
            yield return www;
            // The polling endpoint is expected to return a bare number; a failed request or
            // other text skips this check and polling continues.
            long timestampFromServer;
            if (!string.IsNullOrEmpty(www.error) || !long.TryParse(www.text, out timestampFromServer)) {
                yield break;
            }
            // A changed value is stored first, and the refetch response then overwrites it with
            // its own timestamp.
            if (timestampFromServer != chatLastUpdatedTimestamp) {
                chatLastUpdatedTimestamp = timestampFromServer;
                RefreshChat();
            }
        }
    }
}
