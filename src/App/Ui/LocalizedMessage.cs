/*
 * Chat message whose text comes from a localization key and one parameter in the payload.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class LocalizedMessage : Message
    {
        [SerializeField] private Text messageTxt;

        public override void Set(App.Net.Api.ClanChatMessage chatMsg, App.Net.Api.Clan clan) {
            Id = chatMsg.Index;
            // Only an object payload is read: textId is the text key, and params[0] is appended
            // after a space. Any other payload leaves the text unchanged, though Id is still set.
            if (chatMsg.Payload.Type == JTokenType.Object) {
                string param = chatMsg.Payload["params"][0].ToString();
                string key = chatMsg.Payload["textId"].ToString();
                messageTxt.text = Root.Instance.Text.GetText(key, new string[] {"userId"}) + " " + param;
            }
        }
    }
}
