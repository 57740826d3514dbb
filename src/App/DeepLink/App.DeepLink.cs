/*
 * Deep-link commands: one opens a web address carried in the link, the other opens the Facebook
 * invite window with no reward.
 */
using System.Collections.Generic;
using App.Ui;
using Lib.Deeplink;
using App.Usr;
using App.Net.Api;
using UnityEngine;

namespace App.DeepLink
{
    public class OpenUrl : ILinkCommand
    {
        public void Execute(Dictionary<string, string> param)
        {
            // The url parameter is required, because a missing key throws from the dictionary
            // indexer. Its value is unescaped before Unity opens it.
            Application.OpenURL(WWW.UnEscapeURL(param["url"]));
        }
    }

    public class SendInvite : ILinkCommand
    {
        public void Execute(Dictionary<string, string> param)
        {
            var inviteParam = new FacebookInviteController.Param { Reward = false };
            Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.FacebookInviteWindow, inviteParam, true, false, false);
        }
    }
}
