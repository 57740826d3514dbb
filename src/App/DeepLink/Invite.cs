/*
 * Accepts an invite from the id in the required inviter parameter. A missing key throws, and the
 * response callback does nothing.
 */
using System.Collections.Generic;
using App.Net.Api;
using Lib.Deeplink;

namespace App.DeepLink
{
	public class Invite : ILinkCommand
	{
		public Invite()
		{
		}

		public void Execute(Dictionary<string, string> param)
		{
			Root.Instance.Session.User.Actions.AcceptInvite(param["inviter"], delegate(EmptyResponse r)
			{
			});
		}
	}
}
