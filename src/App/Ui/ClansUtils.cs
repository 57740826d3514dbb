/*
 * Thin wrappers over the session's clan actions that hand the caller only the part of the response
 * it needs: the Clan or the message list.
 */
using System;
using System.Collections.Generic;
using App.Net.Api;

namespace App.Ui
{
    public static class ClansUtils
    {
        public static void GetClanInfo(string clanKey, Action<Clan> clanInfo)
        {
            // The callback runs when the server answers, and the caller receives res.Clan
            // directly.
            Root.Instance.Session.User.Actions.GetClanInfo(clanKey, res => {
                clanInfo(res.Clan);
            });
        }
        
        public static void GetClanChat(string clanKey, Action<List<ClanChatMessage>> clanChat)
        {
            Root.Instance.Session.User.Actions.GetClanChat(res => {
                clanChat(res.Messages);
            });
        }
    }
}
