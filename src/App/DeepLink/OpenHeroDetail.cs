using System.Collections.Generic;
using App.Ui;
using App.Usr.Data;
using Lib.Deeplink;
using Lib.Ui;

namespace App.DeepLink
{
	public class OpenHeroDetail : ILinkCommand
	{
		public OpenHeroDetail()
		{
		}

		public void Execute(Dictionary<string, string> param)
		{
			MainFrameController controller = Root.Instance.UiManager.GetController<MainFrameController>();
			if (param.ContainsKey("HeroId") && controller != null)
			{
				string text = param["HeroId"];
				bool flag = CardUtils.IsCardOwned(text);
				CardInfo cardInfo = (!flag) ? null : Root.Instance.Session.User.Cards[text];
				Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.CardInfoWindow, new CardInfoController.Param
				{
					UnitId = text,
					SpecialText = null,
					EnemyUnit = !flag,
					UnitDefintion = Root.Instance.Session.User.Data.Units[text],
					CardInfo = cardInfo
				}, true, false, false);
			}
		}
	}
}
