/*
 * Drives the clan chat panel. Awake creates a ChatHandler, wires the send button and input field
 * to it, and starts in the disconnected state with input disabled. ConnectToClan stores the clan
 * and enables input, and DisconnectFromClan clears the messages and disables input again.
 * SyncWithMessages takes the full message list, re-sets the existing message objects in order and
 * appends new ones through ChatMessageFactory, which picks a prefab from the side
 * GetMessageArrowSide computes. ChatHandler sends the input text and re-enables the button when
 * the send call answers.
 */
using System.Collections.Generic;
using App.Net.Api;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App.Ui
{
    public class ChatController : MonoBehaviour
    {
        public ChatView View;
        [SerializeField] private ChatMessageFactory msgFactory;
        private ChatHandler handler;
        private bool inputFieldActivated;
        /// <summary>
        /// Clan used for sender lookups and passed to each Message.Set; it is null while
        /// disconnected.
        /// </summary>
        private Clan clan;
        public bool IsInputFieldActivated => inputFieldActivated;

        public void DisconnectFromClan() {
            View.ChatInputField.enabled = false;
            View.ChatBtn.Interactable = false;
            ClearMessages();
            clan = null;
        }

        public void ConnectToClan(Clan clan) {
            View.ChatInputField.enabled = true;
            View.ChatBtn.Interactable = true;
            this.clan = clan;
        }

        void Awake() {
            // The handler must exist before ConnectHandler, which registers the handler's methods
            // as listeners.
            handler = new ChatHandler(this);
            ConnectHandler();
            DisconnectFromClan();
        }

        public void AddMessage(ClanChatMessage chatMsg, int side) {
            Message msg = msgFactory.CreateMessage(chatMsg, side);
            if (msg == null) {
                return;
            }
            // Set fills the message before View.AddMessage parents it under Content.
            msg.Set(chatMsg, clan);
            View.AddMessage(msg);
        }

        /// <summary>
        /// Returns 0 for server messages, -1 for the current user's own messages and 1 for anyone
        /// else, including senders no longer among the members; CreateTextMessage treats -1 as the
        /// own-message prefab.
        /// </summary>
        public int GetMessageArrowSide(ClanChatMessage msg) {
            if (string.IsNullOrEmpty(msg.SenderKey)) { // Server message.
                return 0;
            }

            // Members are matched by Key, and the own-user check then compares the member's Id
            // with the session UserId.
            var member = clan.Members.Find(x => x.Key == msg.SenderKey);
            if (member == null) { // Chat message from someone we do not know (kicked already).
                return 1;
            }
            return member.Id == Root.Instance.Session.UserId ? - 1 : 1;
        }

        public void ActivateInputField(bool activate) {
            if (activate) {
                View.ChatInputField.ActivateInputField();
            } else {
                View.ChatInputField.DeactivateInputField();
            }
            inputFieldActivated = activate;
        }

        public void SetScrollPosition(float offset) {
            View.Content.parent.parent.gameObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
        }

        /// <summary>
        /// Matches by position: the view's i-th Message Id must equal msgs[i].Index. Example: view
        /// Ids 5,6,7 and list Indexes 5,6,7,8 re-set the first three and append 8. Any mismatch
        /// clears the view and restarts from index 0, relying on the cleared view so each message
        /// takes the append branch.
        /// </summary>
        public void SyncWithMessages(List<ClanChatMessage> msgs) {
            for(int i=0; i<msgs.Count; i++) {
                if (i < View.MessageCount) {
                    var msg = View.GetMessageAt(i);
                    if (msg.Id == msgs[i].Index) {
                        msg.Set(msgs[i], clan);
                    } else { // This method can handle new chat messages only. Do not try to handle situation where chat history change.
                        Dbg.Log.Error("ChatController.SyncWithMessages() desync msgs items - rebuild whole chat conversation");
                        ClearMessages();
                        SyncWithMessages(msgs);
                        return;
                    }
                } else { // Add new chat msg.
                    AddMessage(msgs[i], GetMessageArrowSide(msgs[i]));
                    SetScrollPosition(1);
                }
            }
        }

        public void ClearMessages() {
            View.RemoveAllMessages();
        }

        private void ConnectHandler() {
            View.ChatBtn.onClick.AddListener(handler.OnSendBtnClick);
            View.ChatInputField.onEndEdit.AddListener(handler.OnInputFieldEndEdit);
            View.ChatInputField.onValueChanged.AddListener(handler.OnInputFieldValueChanged);
        }
    }

    public class ChatHandler
    {
        private ChatController chatController;

        public ChatHandler(ChatController chatController) {
            this.chatController = chatController;
        }

        /// <summary>
        /// Empty input sends nothing. The button stays non-interactable until the send callback
        /// runs, which then re-enables it and clears the field whatever the result.
        /// </summary>
        public void OnSendBtnClick() {
            string txt = chatController.View.ChatInputField.text;
            if (!string.IsNullOrEmpty(txt)) {
                chatController.View.ChatBtn.Interactable = false;
                Root.Instance.Session.User.Actions.SendClanChatMessage(txt, (res) => {
                    chatController.View.ChatBtn.Interactable = true;
                    chatController.View.ChatInputField.text = string.Empty;
                });
            }
        }

        /// <summary>
        /// Toggles the input field's focus, using the flag the controller stored on its last
        /// activation.
        /// </summary>
        public void OnChatBtnClick() {
            chatController.ActivateInputField(!chatController.IsInputFieldActivated);
        }

        public void OnInputFieldValueChanged(string text) {
        }

        public void OnInputFieldEndEdit(string text) {
        }
    }
}
