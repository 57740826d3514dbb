/*
 * Shows a league info window from a Params bundle: name, number, a league image prefab and a
 * trophy progress bar, with the back button closing it. A new image prefab is made only when the
 * view has no image or holds one named for a different league index; otherwise the existing one is
 * kept.
 */
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public class LeagueWindowController : WindowController
    {
		public class Params
		{
			public string LeagueName;
			public string LeagueNumber;
			public int LeagueIndex;

			public int actualTrophies;
			public int neededTrophies;
			public int minLeagueTrophies;
		}

        //Model
        private LeagueWindowView view;

		private LeagueWindowController.Params param;

		public override void Init(object data)
        {
            view = View as LeagueWindowView;

			param = data as LeagueWindowController.Params;

			view.SetLeagueName(param.LeagueName);
			view.SetLeagueNumber(param.LeagueNumber);

			GameObject leagueIcon = view.GetLeagueImageItem();
			// For example, LeagueIndex 2 gives "League_2"; CreateImageItem gives the instance that
			// same name, so reopening for the same league keeps the current child.
			string itemName = "League_" + param.LeagueIndex;

			if (leagueIcon == null || leagueIcon.name != itemName)
			{
				GameObject itemImage = CreateImageItem();

				view.SetLeagueImageItem(itemImage);
			}

			view.SetBar(param.actualTrophies, param.neededTrophies, param.minLeagueTrophies);

			view.SetCloseActions(Close);
        }
            

		private GameObject CreateImageItem()
		{
			string bundleName = "League_" + param.LeagueIndex;
			// With LeagueIndex 2 this loads "Prefabs/Ui/Leagues/League_2".
			string prefabPath = "Prefabs/Ui/Leagues/" + bundleName;

			GameObject prefab = Root.Instance.Res.LoadPrefab(prefabPath);

			var item = Root.Instance.Res.Instantiate(prefab);

			// The rename is what lets the name check in Init match this item the next time.
			item.name = bundleName;

			return item;
		}

		private void Close()
		{
			Root.Instance.UiManager.WindowManager.CloseWindow(Name);
		}
    }
}
