/*
 * Static helpers for shop cards: they instantiate glow and light-ray effects under a card and send
 * an analytics event when a shop item is clicked.
 */
using System.Collections.Generic;

using UnityEngine;

using Lib.Anal;

namespace App
{
	namespace Ui
	{
		public static class ShopHelper
		{
			public static void AddCardGlow(Transform parent)
			{
				GameObject cardRevealGlow = Root.Instance.Res.Instantiate("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/CardRevealGlow");
				cardRevealGlow.transform.SetParent(parent);
				cardRevealGlow.transform.localScale = Vector3.one;
				cardRevealGlow.transform.localPosition = Vector3.zero;
			}


			public static GameObject AddCardLightrays(Transform parent, Vector3 scale)
			{
				GameObject shopCardLightrays = Root.Instance.Res.Instantiate("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/ShopCardLightrays");
				shopCardLightrays.transform.SetParent(parent);
				// As the first sibling, the rays render behind the card's other children; they
				// start hidden and the caller activates them.
				shopCardLightrays.transform.SetAsFirstSibling();
				shopCardLightrays.transform.localScale = scale;
				shopCardLightrays.transform.localPosition = Vector3.zero;
				shopCardLightrays.SetActive(false);

				return shopCardLightrays;
			}


			public static void TrackShopItemClicked(ShopCardController shopCard)
			{
				// The price kind is chosen in order: store price string, then SC as 'gold', then
				// HC as 'gems'. With none of them set, both fields stay 'free'.
				string priceType = "free";
				string price = "free";

				if(!string.IsNullOrEmpty(shopCard.Data.Price))
				{
					priceType = "schmeckles";
					price = shopCard.Data.Price;
				}
				else if(shopCard.Data.SC > 0)
				{
					priceType = "gold";
					price = string.Empty + shopCard.Data.SC;
				}
				else if(shopCard.Data.HC > 0)
				{
					priceType = "gems";
					price = string.Empty + shopCard.Data.HC;
				}

				// Raw SC and HC are sent as well, so the event keeps both amounts even when the
				// price field shows only one.
				AnalyticsManager.Instance.Track("shop_item_clicked",new Dictionary<string,object>
				{
					{"id", shopCard.Data.ID},
					{"price", price},
					{"price_type", priceType},
					{"free", shopCard.Data.IsFree},
					{"shopid", shopCard.Data.ShopID},
					{"soft", shopCard.Data.SC},
					{"hard", shopCard.Data.HC}
				});
			}
		}
	}
}
