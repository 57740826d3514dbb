/*
 * Deep-link command that changes the current user's avatar body to the one named in the link,
 * showing a loading indicator while the request runs.
 */
using System.Collections.Generic;
using App.Net;
using App.Net.Api;
using Lib.Deeplink;

namespace App.DeepLink
{
    public class SetUserProfile : ILinkCommand
    {
        public void Execute(Dictionary<string, string> param)
        {
            // Links without a bodyId do nothing.
            if(param.ContainsKey("bodyId"))
            {
                Root.Instance.UiManager.ShowNetActionLoading(false);
                var user = Root.Instance.Session.User;
                // The name and sprite options are passed unchanged, so only the body changes. The
                // loading indicator hides when the response arrives.
                user.Actions.UpdateUserAvatar(user.Name, user.Customization.SpriteOptions, param["bodyId"], response => {
                    Root.Instance.UiManager.HideNetActionLoading();
                });
            }
        }
    }
}
