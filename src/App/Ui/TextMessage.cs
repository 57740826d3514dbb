/*
 * Plain text chat item: Set stores the message Index as Id and shows the payload's text field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class TextMessage : Message
    {
        [SerializeField] private Text messageTxt;

        public override void Set(App.Net.Api.ClanChatMessage chatMsg, App.Net.Api.Clan clan) {
            Id = chatMsg.Index;
            messageTxt.text = chatMsg.Payload["text"].ToString();
        }
    }
}
