/*
 * Card visual for a deal slot: the rarity picks frame and background colours from CardSettings,
 * and the portrait sprite is set separately once it has loaded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	namespace Ui
	{
		public class SpecialDealCardController : MonoBehaviour
		{
			[SerializeField]
			private CardSettings cardSettings;

			[SerializeField]
			private Image portraitImg;

			[SerializeField]
			private Image frameImg;

			[SerializeField]
			private Image backgroundImg;


			public void SetRarity(string rarity)
			{
				CardSettings.RaritySettings settings = cardSettings.GetRaritySettings(rarity);

				frameImg.color = settings.Frame;
				backgroundImg.color = settings.Background;
			}

			public void SetPortrait(Sprite portrait)
			{
				portraitImg.sprite = portrait;
			}
		}
	}
}
