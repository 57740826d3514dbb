/*
 * Link command that activates the main frame's Clans button, and does nothing when no main frame
 * controller exists.
 */
using System.Collections.Generic;
using Lib.Deeplink;
using Lib.Ui;

namespace App.DeepLink
{
	public class OpenClan : ILinkCommand
	{
		public OpenClan()
		{
		}

		public void Execute(Dictionary<string, string> param)
		{
			MainFrameController controller = Root.Instance.UiManager.GetController<MainFrameController>();
			if (controller != null)
			{
				controller.SetButtonActive("Clans");
			}
		}
	}
}
