/*
 * Opens the card info window for the unit named by the HeroId parameter, but only when that key
 * and a main frame controller are both present.
 */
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
				string heroId = param["HeroId"];
				bool isOwned = CardUtils.IsCardOwned(heroId);
				// An owned hero brings its user card info. An unowned hero gets null card info and
				// EnemyUnit set, and the unit definition is looked up by the same id in both
				// cases.
				CardInfo cardInfo = (!isOwned) ? null : Root.Instance.Session.User.Cards[heroId];
				Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.CardInfoWindow, new CardInfoController.Param
				{
					UnitId = heroId,
					SpecialText = null,
					EnemyUnit = !isOwned,
					UnitDefintion = Root.Instance.Session.User.Data.Units[heroId],
					CardInfo = cardInfo
				}, true, false, false);
			}
		}
	}
}
