/*
 * Window that lists chest drops. Init expects a ChestDropsData param, binds the close button and
 * shows the league number. It then builds one ChestDropItem per entry from GetChestDropsData and
 * lets the view parent them into its container.
 */
using Lib.Ui;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
	public class ChestDropsWindowController : WindowController
	{
		public class ChestDropsData
		{
			public string LeagueId;
			public string LeagueNumber;

		}

		[SerializeField]
		private GameObject dropPrefab;

		private ChestDropsWindowView view;
		private ChestDropsWindowController.ChestDropsData data;
		private List<ChestDropItem> dropItems;

		protected override void Awake()
		{
			// base.Awake runs first, then the sibling view component is cached for Init.
			base.Awake();
			view = GetComponent<ChestDropsWindowView>();
		}

		public override void Init(System.Object param)
		{
			// A param of any other type casts to null, and the next access to data throws.
			data = param as ChestDropsWindowController.ChestDropsData;
			view.SetCloseButtonAction( OnCloseClick );
			view.SetLeagueNumber( data.LeagueNumber );
			LoadDrops();
		}

		private void LoadDrops()
		{
			List<ChestDropData> dropsData = GetChestDropsData();
			dropItems = new List<ChestDropItem>( dropsData.Count );
			// Items are created without a parent and only moved under the container by
			// AddChestItems after the loop.
			for ( int i = 0; i < dropsData.Count; i++ )
			{
				ChestDropItem item = CreateDropItem();
				item.Init( dropsData[i] );
				dropItems.Add( item );
			}

			view.AddChestItems( dropItems );
		}

		private ChestDropItem CreateDropItem()
		{
			return Instantiate( dropPrefab ).GetComponent<ChestDropItem>();
		}

		private List<ChestDropData> GetChestDropsData()
		{
			ChestDropData testData = new ChestDropData();
			testData.CardCount = 10;
			testData.RareCount = 2;
			testData.EpicCount = 3;
			testData.CoinsCount = 99;
			testData.ChestType = "golden";

			List<ChestDropData> result = new List<ChestDropData>( 6 );
			for ( int i = 0; i < 6; i++ )
			{
				result.Add( testData );
			}

			return result;
		}

		private void OnCloseClick()
		{
			Root.Instance.UiManager.WindowManager.CloseWindow( Name, false );
		}

	}
}
