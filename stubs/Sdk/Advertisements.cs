// Stand-in for Unity Ads (UnityEngine.Advertisements): a supported device with no ad ready (a test may load one).
using System;
using System.Collections.Generic;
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

		/// <summary>Stand-in only, for tests: the placements with an ad loaded (none on a device with no account).</summary>
		public static readonly HashSet<string> Loaded = new HashSet<string>();

		public static bool IsReady(string placementId) { return Loaded.Contains(placementId); }

		/// <summary>A loaded ad plays to the end and is used up; with none loaded the show fails at once.</summary>
		public static void Show(string placementId, ShowOptions showOptions)
		{
			SdkLog.Add("Advertisement", "Show", placementId);
			var result = Loaded.Remove(placementId) ? ShowResult.Finished : ShowResult.Failed;
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
		}
	}
}
