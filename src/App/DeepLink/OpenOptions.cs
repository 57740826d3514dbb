/*
 * Link command that activates the main frame's Options button, and does nothing when no main frame
 * controller is found.
 */
using System.Collections.Generic;
using Lib.Deeplink;
using Lib.Ui;

namespace App.DeepLink
{
	public class OpenOptions : ILinkCommand
	{
		public OpenOptions()
		{
		}

		public void Execute(Dictionary<string, string> param)
		{
			MainFrameController controller = Root.Instance.UiManager.GetController<MainFrameController>();
			if (controller != null)
			{
				controller.SetButtonActive("Options");
			}
		}
	}
}
