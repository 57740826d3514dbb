/*
 * Base of chat message items: Id holds the message Index that SyncWithMessages compares, and
 * subclasses fill their content in Set.
 */
using UnityEngine;

namespace App.Ui
{
    public class Message : MonoBehaviour
    {
        public int Id;

        public virtual void Set(App.Net.Api.ClanChatMessage chatMsg, App.Net.Api.Clan clan) {
        }
    }
}
