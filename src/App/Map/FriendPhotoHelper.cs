/*
 * Selects friends whose last main mission matches an id, and rewrites the width and height values
 * in a photo URL's query.
 */
using System.Collections.Generic;
using App.Usr.Data;
using Dbg;

namespace App.Map
{
	public static class FriendPhotoHelper
	{
		public static List<UserInfo> GetFriendsAtMission(string missionId, Dictionary<string, UserInfo> friends)
		{
			List<UserInfo> friendsAtMission = new List<UserInfo>();
			foreach (var pair in friends)
			{
				if (pair.Value.LastMainMissionId == missionId)
					friendsAtMission.Add(pair.Value);
			}
			return friendsAtMission;
		}

		/// <summary>
		/// For example, "p?width=50&amp;height=50" with 100 and 80 becomes
		/// "p?width=100&amp;height=80". A value runs to the next "&amp;" or to the end of the
		/// string. If height is missing, the URL is returned with width already changed. Replace
		/// rewrites every copy of the matched text.
		/// </summary>
		public static string SetSizeInUrl(string url, int width, int height)
		{
			var widthIndex = url.IndexOf("width=");
			if (widthIndex == -1)
			{
				Log.Error("FriendPhotoHelper.SetSizeInUrl url: " + url + " no width=XXX found");
				return url;
			}
			var widthFinishIndex = url.IndexOf("&", widthIndex);
			if (widthFinishIndex == -1)
				widthFinishIndex = url.Length;
			url = url.Replace(url.Substring(widthIndex, widthFinishIndex - widthIndex), "width=" + width);

			var heightIndex = url.IndexOf("height=");
			if (heightIndex == -1)
			{
				Log.Error("FriendPhotoHelper.SetSizeInUrl url: " + url + " no height=XXX found");
				return url;
			}
			var heightFinishIndex = url.IndexOf("&", heightIndex);
			if (heightFinishIndex == -1)
				heightFinishIndex = url.Length;
			url = url.Replace(url.Substring(heightIndex, heightFinishIndex - heightIndex), "height=" + height);

			return url;
		}
	}
}
