/*
 * Opens the shop on the category named by the optional category parameter, but only when a main
 * frame controller exists.
 */
using System.Collections.Generic;
using App.Ui;
using Lib.Deeplink;
using Lib.Ui;

namespace App.DeepLink
{
	public class OpenShop : ILinkCommand
	{
		public OpenShop()
		{
		}

		public void Execute(Dictionary<string, string> param)
		{
			MainFrameController controller = Root.Instance.UiManager.GetController<MainFrameController>();
			if (controller != null)
			{
				if (param.ContainsKey("category"))
				{
					string category = param["category"];
					// coins, gems, chests and offers map to their own shop categories. Any other
					// value falls back to the coins category, the same as a missing parameter.
					switch (category)
					{
					case "coins":
						HudHelper.OpenShop(ShopContentLoader.CoinsCategory);
						break;
					case "gems":
						HudHelper.OpenShop(ShopContentLoader.GemsCategory);
						break;
					case "chests":
						HudHelper.OpenShop(ShopContentLoader.ChestCategory);
						break;
					case "offers":
						HudHelper.OpenShop(ShopContentLoader.OffersCategory);
						break;
					default:
						HudHelper.OpenShop(ShopContentLoader.CoinsCategory);
						break;
					}
				}
				else
				{
					HudHelper.OpenShop(ShopContentLoader.CoinsCategory);
				}
			}
		}
	}
}
