/*
 * Link command whose Execute ignores its parameters and has no effect.
 */
using System.Collections.Generic;
using Lib.Deeplink;

namespace App.DeepLink
{
	public class CenterMapToEpisode : ILinkCommand
	{
		public CenterMapToEpisode()
		{
		}

		public void Execute(Dictionary<string, string> param)
		{
		}
	}
}
