/*
 * View half of the chest drops window: close button binding, league number text and parenting of
 * the drop items.
 */
using System;
using Lib.Ui;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Comp;

namespace App.Ui
{
	public class ChestDropsWindowView : Window
	{
		[SerializeField]
		private TextMeshProUGUI leagueNumber;
		[SerializeField]
		private Transform chestContainer;
		[SerializeField]
		private CButton closeButton;

		//----------------------onclick---------------------
		public void SetCloseButtonAction( Action action )
		{
			closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener( () => { action(); } );
		}

		public void AddChestItems( List<ChestDropItem> items )
		{
			for ( int i = 0; i < items.Count; i++ )
			{
				// With worldPositionStays set to false, each item keeps its prefab's local layout
				// values rather than its world placement.
				items[i].transform.SetParent( chestContainer, false );
			}
		}

		public void SetLeagueNumber(string number)
		{
			leagueNumber.text = number;
		}
	}
}
