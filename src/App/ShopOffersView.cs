/*
 * Shop category view with a timer label, whose text callers set as an already formatted string.
 */
using UnityEngine;
using UnityEngine.UI;

using Lib.Ui.Comp;

using TMPro;

using App.Usr.Data;

namespace App
{
	namespace Ui
	{
		public class ShopOffersView : ShopCategoryView
		{
			[SerializeField]
			private TextMeshProUGUI lblTimer;


			public void SetTimer(string time)
			{
				lblTimer.text = time;
			}
		}
	}
}
