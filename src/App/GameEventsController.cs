/*
 * Gathers the player's event messages from the inbox and tracks which of them have been seen, so
 * the UI can decide whether to show an event popup and which event to open. Init must run first:
 * it creates the list, loads the last seen event id from saved data and, if the player meets the
 * events unlock requirement, walks the inbox with this object as the visitor. Only EventMessage
 * visits add anything. The seen id is shared by every query below and only ever grows through
 * SaveSeenMessageId.
 */
using App.Ui;
using App.Usr.Data;
using App.Usr.Data.Inbox;
using UnityEngine;

namespace App {
    public class GameEventsController : MonoBehaviour, IInboxMessageVisitor {
        public System.Collections.Generic.List<EventMessage> GameEvents;
        /// <summary>
        /// Highest event id the player has viewed. -1 means nothing saved yet, so any event with an
        /// id of 0 or more counts as new.
        /// </summary>
        int seenMessageId;

        public void Init() {
            GameEvents = new System.Collections.Generic.List<EventMessage>();
            seenMessageId = -1;
            if (Root.Instance.DataSaver.HasKey(RCUiConfig.DataKey.SeenEventMsg)) {
                seenMessageId = Root.Instance.DataSaver.GetInt(RCUiConfig.DataKey.SeenEventMsg);
            }
            
            // Events are collected only when the user meets the unlock requirement; otherwise
            // GameEvents stays empty and IsEventRunning returns false.
            if (Root.Instance.Session.User.Data.Utils.FulFillRequirements(Root.Instance.Session.User.Data.Globals.EventsLockedLevelOrMission, Root.Instance.Session.User)) {
                Root.Instance.Session.User.Inbox.Accept(this);
                // Leaves the list in the reverse of the order the inbox visited the events.
                GameEvents.Reverse();
            }
        }

        public bool IsEventRunning() {
            return GameEvents.Count > 0;
        }

        public bool ShowEventOnStartup() {
            // True if an event exists and either one is unseen or one has a ShowPopup value equal
            // to the name of the Always popup type.
            return IsEventRunning() && (IsNewEventExist() || GameEvents.Exists(x => x.ShowPopup.Equals(ShopOfferMessage.ShowPopUpTypes.Always.ToString())));
        }

        public bool IsNewEventExist() {
            return GameEvents.Exists(x => x.Id > seenMessageId);
        }

        /// <summary>
        /// Returns the smallest unseen id. With seen id 5 and events 7, 6 and 3 the result is 6. If
        /// none is unseen, it returns the first Always event's id, else int.MaxValue.
        /// </summary>
        public int GetUnseenEventId() {
            var min = int.MaxValue;
        
            for (int i = 0; i < GameEvents.Count; i++) {
                var id = GameEvents[i].Id;
                if (id > seenMessageId) {
                    min = Mathf.Min(min, id);
                }
            }

            if (min == int.MaxValue) {
                var always = GameEvents.Find(x => x.ShowPopup.Equals(ShopOfferMessage.ShowPopUpTypes.Always.ToString()));
                if (always != null) {
                    min = always.Id;
                }
            }

            return min;
        }

        public bool CheckIsNew(int id) {
            var mess = GameEvents.Find(x => x.Id == id);
            if (mess != null) {
                return mess.Id > seenMessageId;
            }

            return false;
        }

        /// <summary>
        /// Only moves forward: an id at or below the current seen id is neither saved nor applied.
        /// </summary>
        public void SaveSeenMessageId(int id) {
            if (id > seenMessageId) {
                Root.Instance.DataSaver.Save(RCUiConfig.DataKey.SeenEventMsg, id);
                seenMessageId = id;
            }
        }
        
        public void Visit(EventMessage message) {
            GameEvents.Add(message);
        }

        /// <summary>
        /// Message types other than events are ignored by this visitor.
        /// </summary>
        public void Visit(ShopOfferMessage message) {
            
        }

        public void Visit(DefaultTextMessage message) {
            
        }

        public void Visit(TrophyExchangeMessage message) {
            
        }

        public void Visit(InviteRewardMessage message) {
            
        }

        public void Visit(AttackedMessage message) {
            
        }

        public void Visit(App.Usr.Data.Inbox.LocalizedMessage message) {
            
        }
    }
}
