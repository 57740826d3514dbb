/*
 * Turns a ClanChatMessage into a new Message instance by its Type string. Plain text picks one of
 * two TextMessage prefabs by side, localized messages use the LocalizedMessage prefab, and any
 * other type yields null. The returned object is unparented and still unfilled;
 * ChatController.AddMessage calls Set and adds it to the view.
 */
using System;
using App.Net.Api;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace App.Ui
{
    public class ChatMessageFactory : MonoBehaviour
    {
        [SerializeField] private TextMessage textMessageOtherPrefab;
        [SerializeField] private TextMessage textMessageMePrefab;
        [SerializeField] private LocalizedMessage localizedMessage;

        public Message CreateMessage(ClanChatMessage msg, int side) {
            if (msg.Type == "plain_text") {
                return CreateTextMessage(side);
            } else if (msg.Type == "localized_message") {
                return CreateLocalizedMessage(msg);
            } else if (msg.Type == "card_request") {
                // Card requests and unknown types give null, and AddMessage skips them.
                return null;
            }
            return null;
        }

        private TextMessage CreateTextMessage(int side) {
            // -1 is the side GetMessageArrowSide returns for the current user's own messages; 0
            // and 1 both get the other-sender prefab.
            if (side == -1) {
                return Instantiate(textMessageMePrefab).GetComponent<TextMessage>();
            } else {
                return Instantiate(textMessageOtherPrefab).GetComponent<TextMessage>();
            }
        }

        private LocalizedMessage CreateLocalizedMessage(ClanChatMessage msg) {
            return Instantiate(localizedMessage).GetComponent<LocalizedMessage>();
        }
    }
}
