// Stand-in only (no SDK has it): the record of what the code asked the SDK stand-ins.
using System.Collections.Generic;

namespace SdkStandIn
{
	public static class SdkLog
	{
		/// <summary>Each call as "Sdk.Member(arguments)", oldest first.</summary>
		public static readonly List<string> Calls = new List<string>();

		public static void Add(string sdk, string call, params object[] args)
		{
			var text = sdk + "." + call + "(" + string.Join(", ", args) + ")";
			lock (Calls) Calls.Add(text);
			UnityEngine.Debug.Log("[sdk] " + text);
		}
	}
}
