/*
 * Link command that opens the player profile window only when a main frame controller exists; it
 * uses that controller only as this check.
 */
using System.Collections.Generic;
using App.Ui;
using Lib.Deeplink;
using Lib.Ui;

namespace App.DeepLink
{
	public class OpenProfile : ILinkCommand
	{
		public OpenProfile()
		{
		}

		public void Execute(Dictionary<string, string> param)
		{
			MainFrameController controller = Root.Instance.UiManager.GetController<MainFrameController>();
			if (controller != null)
			{
				Root.Instance.UiManager.Context.WindowManager.OpenWindow(RCUiConfig.Window.PlayerProfileWindow, null, true, false, false);
			}
		}
	}
}
