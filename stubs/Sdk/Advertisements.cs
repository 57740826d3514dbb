// Stand-in for Unity Ads (UnityEngine.Advertisements): a supported device with no ad ready.
using System;
using SdkStandIn;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public string gamerSid { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }

		public static void Initialize(string appId, bool testMode) { SdkLog.Add("Advertisement", "Initialize", appId, testMode); }

		public static bool IsReady(string placementId) { return false; }

		/// <summary>No ad is loaded, so the show fails at once.</summary>
		public static void Show(string placementId, ShowOptions showOptions)
		{
			SdkLog.Add("Advertisement", "Show", placementId);
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Failed);
		}
	}
}
