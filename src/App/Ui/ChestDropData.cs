/*
 * Plain carrier for one chest's drop counts, coin amount and chest type.
 */
using UnityEngine;
using App.Ui;
using Lib.Ui;

namespace App.Ui
{
	public class ChestDropData
	{
		public int CardCount;
		public int RareCount;
		public int EpicCount;
		public int CoinsCount;
		public string ChestType;

	}
}
