/*
 * Fills a shop card that sells a unit card: Init sets the label, bonus, portrait for the user's
 * star level, rarity frame and lock state, and SetCost sets the price. CalculateCost shows a
 * struck-through base price with a discount ribbon while a discount is active. It passes itself to
 * the ribbon as the end callback, so the card redraws without the ribbon once the countdown ends.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace App
{
	namespace Ui
	{
		public class ShopCardOfferView : ShopCardView
		{
			public override void Init(ShopCardController.ShopItemData data, Lib.Ui.UiContext context)
			{
				lblCollected.text = context.TextManager.GetText("STR_SHOP_CARD_COLLECTED");

				InitBonus(data);

				// Cards the user does not own show the one-star portrait.
				int stars = 1;

				if(context.User.Cards.ContainsKey(data.ID))
				{
					stars = context.User.Cards[data.ID].Stars;
				}

				// The icon's name records the sprite path and star count of the portrait already
				// shown, so a matching name skips the reload; the callback writes that name only
				// after the sprite arrives.
				if(!imgIcon.name.Equals(data.SpritePath + "_" + stars))
				{
					string rarity = context.User.Data.Units[data.SpritePath].Rarity;
					SetCardType(rarity);

					Root.Instance.StartCoroutine(Root.Instance.AsyncFactory.Ui.GetCardPortrait(data.SpritePath, stars, (spr) =>
					{
						if(imgIcon != null)
						{
							imgIcon.sprite = spr;
							imgIcon.preserveAspect = true;

							imgIcon.name = data.SpritePath + "_" + stars;
						}
					}, imgIcon));
				}

				bool isLocked = !string.IsNullOrEmpty(data.UnlockAt) && !context.User.IsMissionFinished(data.UnlockAt);

				SetLocked(isLocked, data.UnlockAt, context);
			}

			public void SetCost(ShopCardController.ShopItemData data, Usr.Data.Offers.CardOfferData offer, Lib.Ui.UiContext context)
			{
				// A non-empty Price is a ready-made price string, shown in place of the coin or
				// gem price panel.
				if(!data.IsFree)
				{
					if(!string.IsNullOrEmpty(data.Price))
					{
						pnlPrice.SetActive(false);
						lblLocalizePrice.text = data.Price;
					}
					else
					{
						CalculateCost(data, offer);
					}
				}
				else
				{
					SetCountdown(context.TextManager.GetText("STR_FREE").ToUpper());
				}
			}

			public void CalculateCost(ShopCardController.ShopItemData data, Usr.Data.Offers.CardOfferData offer)
			{
				// Soft currency wins when both SC and HC are set; a card with neither gets no
				// price here.
				if(data.SC > 0)
				{
					imgPriceIcon.sprite = imgCoin;

					long dif = data.SCDiscountTimestamp - TimeUtils.UnixTimeNow();

					// A zero timestamp means the discount has no end; otherwise the discount holds
					// only while the end lies ahead. For example, an end of 1000 and a current
					// time of 900 give a dif of 100.
					bool discount = offer.BaseSCDiscount > 0 && (data.SCDiscountTimestamp == 0 || dif > 0);

					if(discount)
					{
						lblPrice.text = TextUtils.StrikeThrough(data.SC.ToString());

						ShowDiscountRibbon(true);

						// Purchase counts sit in a list parallel to CardOffers, so the offer has
						// to be in that list.
						int indexOffer = Root.Instance.Session.User.Offers.CardOffers.IndexOf(offer);
						int purchases = Root.Instance.Session.User.Offers.CardOfferPurchases[indexOffer];

						int sc = Usr.Data.Offers.GetPrice(offer.BaseSCCost, purchases, 1, offer.BaseSCDiscount);

						if(ribbonDiscountGo != null)
						{
							ribbonDiscountGo.GetComponent<RibbonDiscountController>().Init(sc, imgCoin, data.SCDiscountTimestamp, () => CalculateCost(data, offer));
						}
					}
					else
					{
						lblPrice.text = data.SC.ToString();

						ShowDiscountRibbon(false);
					}
				}
				else if(data.HC > 0)
				{
					imgPriceIcon.sprite = imgGem;

					long dif = data.HCDiscountTimestamp - TimeUtils.UnixTimeNow();

					bool discount = offer.BaseHCDiscount > 0 && (data.HCDiscountTimestamp == 0 || dif > 0);

					if(discount)
					{
						lblPrice.text = TextUtils.StrikeThrough(data.HC.ToString());

						ShowDiscountRibbon(true);

						int indexOffer = Root.Instance.Session.User.Offers.CardOffers.IndexOf(offer);
						int purchases = Root.Instance.Session.User.Offers.CardOfferPurchases[indexOffer];

						int hc = Usr.Data.Offers.GetPrice(offer.BaseHCCost, purchases, 1, offer.BaseHCDiscount);

						if(ribbonDiscountGo != null)
						{
							ribbonDiscountGo.GetComponent<RibbonDiscountController>().Init(hc, imgGem, data.HCDiscountTimestamp, () => CalculateCost(data, offer));
						}
					}
					else
					{
						lblPrice.text = data.HC.ToString();

						ShowDiscountRibbon(false);
					}
				}
			}
		}
	}
}
