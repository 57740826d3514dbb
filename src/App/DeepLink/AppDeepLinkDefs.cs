using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Lib.Deeplink;
using Newtonsoft.Json;
using UnityEngine;

namespace App.DeepLink
{
	public static class AppDeepLinkDefs
	{
		/// <summary>
		/// Each scheme gets its own new command instance, and the same strings are repeated in the
		/// constants below.
		/// </summary>
		public static void CreateCommands(IAppDeepLink deepLinker)
		{
			deepLinker.AddCommand("wth://openshop", new OpenShop());
			deepLinker.AddCommand("wth://openarena", new OpenArena());
			deepLinker.AddCommand("wth://centermaptomission", new CenterMapToMission());
			deepLinker.AddCommand("wth://centermaptoepisode", new CenterMapToEpisode());
			deepLinker.AddCommand("wth://openparty", new OpenParty());
			deepLinker.AddCommand("wth://openoptions", new OpenOptions());
			deepLinker.AddCommand("wth://openclan", new OpenClan());
			deepLinker.AddCommand("wth://invite", new Invite());
			deepLinker.AddCommand("wth://openurl", new OpenUrl());
			deepLinker.AddCommand("wth://sendinvite", new SendInvite());
			deepLinker.AddCommand("wth://facebooklogin", new FacebookLogin());
			deepLinker.AddCommand("wth://openprofile", new OpenProfile());
			deepLinker.AddCommand("wth://openherodetail", new OpenHeroDetail());
			deepLinker.AddCommand("wth://setuserprofile", new SetUserProfile());
		}

		public static void ResolveFacebookDeferredApplink(IAppLinkResult applink)
		{
			if (applink.TargetUrl != null && applink.TargetUrl.StartsWith(APP_INVITE_APPLINK))
			{
				AppDeepLinkDefs.ResolveFacebookApplink(applink.TargetUrl.Replace(APP_INVITE_APPLINK, INVITE));
			}
		}

		public static void ResolveFacebookApplink(IAppLinkResult applink)
		{
			AppDeepLinkDefs.ResolveFacebookApplink(applink.Url);
		}

		public static void ResolveFacebookApplink(string link)
		{
			if (link == null || link.Equals(string.Empty) || !link.StartsWith("wth://"))
			{
				return;
			}
			Uri uri = new Uri(link);
			Dictionary<string, string> uriParams = AppDeepLinker.GetUriParams(uri);
			Uri targetUri = null;
			// The nested target comes from a plain target_url parameter, checked first, or else
			// from the target_url field of JSON in al_applink_data. The wrapper key is removed so
			// it is not passed on.
			if (uriParams.ContainsKey("target_url"))
			{
				targetUri = new Uri(WWW.UnEscapeURL(uriParams["target_url"]));
				uriParams.Remove("target_url");
			}
			else if (uriParams.ContainsKey("al_applink_data"))
			{
				AppDeepLinkDefs.ApplinkData applinkData = JsonConvert.DeserializeObject<AppDeepLinkDefs.ApplinkData>(WWW.UnEscapeURL(uriParams["al_applink_data"]));
				targetUri = new Uri(WWW.UnEscapeURL(applinkData.target_url));
				uriParams.Remove("al_applink_data");
			}
			if (targetUri != null)
			{
				// Merging uses Add, so a key that is also in the outer link throws.
				foreach (KeyValuePair<string, string> pair in AppDeepLinker.GetUriParams(targetUri))
				{
					uriParams.Add(pair.Key, pair.Value);
				}
			}
			string query = string.Join("&", (from param in uriParams
			select param.Key + "=" + param.Value).ToArray<string>());
			Root.Instance.DeepLinker.LinkTo(link.Split(new char[]
			{
				'?'
			})[0] + "?" + query);
		}

		public const string OPEN_SHOP = "wth://openshop";

		public const string OPEN_ARENA = "wth://openarena";

		public const string OPEN_PARTY = "wth://openparty";

		public const string OPEN_OPTIONS = "wth://openoptions";

		public const string OPEN_CLAN = "wth://openclan";

		public const string OPEN_PROFILE = "wth://openprofile";

		public const string CENTER_MAP_TO_MISSION = "wth://centermaptomission";

		public const string CENTER_MAP_TO_EPISODE = "wth://centermaptoepisode";

		public const string INVITE = "wth://invite";

		public const string OPEN_URL = "wth://openurl";

		public const string SEND_INVITE = "wth://sendinvite";

		public const string FACEBOOK_LOGIN = "wth://facebooklogin";

		public const string OPEN_HERO_DETAL = "wth://openherodetail";

		public const string SET_USER_PROFILE = "wth://setuserprofile";

		public const string APP_INVITE_APPLINK = "https://fb.me/YOUR_APP_INVITE_LINK_ID";

		/// <summary>
		/// Shape of the JSON in al_applink_data; only target_url is read.
		/// </summary>
		private class ApplinkData
		{
			public string target_url;
		}
	}
}
