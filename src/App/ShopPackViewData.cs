/*
 * Fills an offer prefab from a ShopOfferMessage: localized titles and sale percentage, a banner
 * image, the reward contents and the price. The banner comes from the external texture cache, or
 * else is downloaded for the given language, cached and shown; the loaded or failed callback
 * passed to Init reports the result. Rewards come from the slot chest definition when the message
 * names a known chest, and otherwise from the listed units, coins and gems. An in-game price shows
 * the gem or coin cost; any other price shows the localized store price string.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using App;
using App.Res;
using App.Usr.Data.Inbox;

using TMPro;

using Facebook.Unity;

using Lib.Res;

namespace App
{
	namespace Ui
	{
		public class ShopPackViewData : MonoBehaviour
		{
			/// <summary>
			/// One reward slot may have several card visuals, and all of them get the same portrait
			/// and rarity.
			/// </summary>
			[Serializable]
			public class SpecialCard
			{
				public List<SpecialDealCardController> Cards;
			}


			[SerializeField]
			private LocalizedDataDownloader bannerDownloader;

			[SerializeField]
			private Image imgBanner;

			[SerializeField]
			private List<TextMeshProUGUI> lblCardsCount;

			[SerializeField]
			private List<SpecialCard> cardsCntr;

			[SerializeField]
			private TextMeshProUGUI lblCoins;

			[SerializeField]
			private TextMeshProUGUI lblGems;

			[SerializeField]
			private TextMeshProUGUI lblLocalizedPrice;

			[SerializeField]
			private TextMeshProUGUI lblInGamePrice;

			[SerializeField]
			private TextMeshProUGUI lblTitle;

			[SerializeField]
			private TextMeshProUGUI lblSubTitle;

			[SerializeField]
			private TextMeshProUGUI lblPercentSale;

			[SerializeField]
			private GameObject pnlCoins;

			[SerializeField]
			private GameObject pnlGems;

			[SerializeField]
			private GameObject pnlPrice;

			[SerializeField]
			private GameObject pnlPercentage;

			[SerializeField]
			private GameObject pnlOneTimeOffer;

			[SerializeField]
			private Image imgCostIcon;

			[SerializeField]
			private Sprite imgCoin;

			[SerializeField]
			private Sprite imgGem;


			private Action onLodingFinished;
			private Action onLodingFailed;
			private string imageName;


			private void Awake()
			{
				// The banner stays hidden until SetImage has a texture for it.
				imgBanner.gameObject.SetActive(false);
			}


			//data -> use it for shop banners
			public void Init(ShopOfferMessage data, string language, string localizedPrice, Action onLoaded, Action onFailed, bool showPrice)
			{
				onLodingFinished = onLoaded;
				onLodingFailed = onFailed;
				imageName = data.Image;

				SetLocalizedTitles(data);

				bannerDownloader.Url = App.Res.Ab.AssetBundleConfig.RemoteDataUrl;

				Texture2D tex = Root.Instance.Res.ExTextureLoader.GetTexture(data.Image);

				if(tex != null)
				{
					SetImage(tex);
				}
				else
				{
					// The download path is 'Offers/' plus the image name. The coroutine is started
					// on Root, so it keeps running if this object is disabled.
					Root.Instance.StartCoroutine(bannerDownloader.Download<Texture2D>("Offers/" + data.Image, language, OnOfferImageLoaded, OnOfferImageFailed));
				}

				if(!string.IsNullOrEmpty(data.Chest) && Root.Instance.Session.User.Data.SlotChests.ContainsKey(data.Chest))
				{
					SetChestReward(data);
				}
				else
				{
					SetReward(data);
				}

				if(data.IsInGamePurchase())
				{
					SetInGameCost(data);
				}
				else
				{
					SetLocalizedPrice(localizedPrice);
				}

				// showPrice only toggles the price panel; its content is set above in both cases.
				pnlPrice.SetActive(showPrice);
			}


			public void SetLocalizedTitles(ShopOfferMessage data)
			{
				ITextManager textMan = Root.Instance.Text;

				if(lblTitle != null)
				{
					lblTitle.text = textMan.GetText(data.LocalizedTitle).ToUpper();
				}

				if(lblSubTitle != null)
				{
					lblSubTitle.text = textMan.GetText(data.LocalizedSubtitle);
				}

				// The sale panel is toggled through its parent, and the label fills STR_PERCENTAGE
				// with the sale value.
				if(pnlPercentage != null)
				{
					if(!string.IsNullOrEmpty(data.Sale))
					{
						pnlPercentage.transform.parent.gameObject.SetActive(true);
						lblPercentSale.text = textMan.GetText("STR_PERCENTAGE",new []{"value",data.Sale});
					}
					else
					{
						pnlPercentage.transform.parent.gameObject.SetActive(false);
					}
				}
			}

			public void SetLocalizedPrice(string localizedPrice)
			{
				// Hides the in-game price group, just as SetInGameCost hides this label.
				lblInGamePrice.transform.parent.gameObject.SetActive(false);
				lblLocalizedPrice.text = localizedPrice;
			}


			private void SetReward(ShopOfferMessage data)
			{
				int index = 0;

				// Slots follow the dictionary's enumeration order; units beyond the available card
				// or count slots get no card visual or count label.
				foreach(KeyValuePair<string,int> unit in data.Reward.Units)
				{
					if(cardsCntr.Count > 0)
					{
						LoadUnitCard(index,unit.Key);
					}

					if(index < lblCardsCount.Count)
					{
						lblCardsCount[index].text = "x" + unit.Value;
					}

					index ++;
				}

				// Coin and gem panels show only for amounts above zero.
				pnlCoins.SetActive(data.Reward.Soft > 0);
				lblCoins.text = data.Reward.Soft.ToString();

				pnlGems.SetActive(data.Reward.Hard > 0);
				lblGems.text = data.Reward.Hard.ToString();
			}


			private void LoadUnitCard(int index, string unitId)
			{
				Usr.Data.CardInfo card = null;

				// Owned units use the player's card and stars; other units get card info built
				// from the unit definition.
				if(Root.Instance.Session.User.Cards.ContainsKey(unitId))
				{
					card = Root.Instance.Session.User.Cards[unitId];
				}
				else
				{
					card = BaseCardContentLoader.CreateUnitInfo(Root.Instance.Session.User.Data.Units[unitId], 1);
				}

				// The portrait arrives later, so the callback checks the slot index again; rarity
				// colours are set at once.
				Root.Instance.StartCoroutine(Root.Instance.AsyncFactory.Ui.GetCardPortrait(card.Definition.PrototypeId, card.Stars, (spr) =>
				{
					if(index < cardsCntr.Count)
					{
						cardsCntr[index].Cards.ForEach(x => x.SetPortrait(spr));
					}

				}, null));

				if(index < cardsCntr.Count)
				{
					cardsCntr[index].Cards.ForEach(x => x.SetRarity(card.Definition.Rarity));
				}
			}


			private void SetChestReward(ShopOfferMessage data)
			{
				Usr.User user = Root.Instance.Session.User;

				Db.SlotChestDefinition chest = user.Data.SlotChests[data.Chest];

				// Labels 0 to 3 are read as common, rare, epic and legendary hint counts, so a
				// chest layout needs four of them. Each group shows only when its count is above
				// zero.
				if(lblCardsCount.Count > 0)
				{
					int hintCommon = chest.HintCommon;
					int hintRare = chest.HintRare;
					int hintEpic = chest.HintEpic;
					int hintLegendary = chest.HintLegendary;

					lblCardsCount[0].transform.parent.gameObject.SetActive(hintCommon > 0);
					lblCardsCount[1].transform.parent.gameObject.SetActive(hintRare > 0);
					lblCardsCount[2].transform.parent.gameObject.SetActive(hintEpic > 0);
					lblCardsCount[3].transform.parent.gameObject.SetActive(hintLegendary > 0);

					lblCardsCount[0].text = "x" + hintCommon;
					lblCardsCount[1].text = "x" + hintRare;
					lblCardsCount[2].text = "x" + hintEpic;
					lblCardsCount[3].text = "x" + hintLegendary;
				}

				// The chest minimum is added to the message's own reward: MinSC 100 with Soft 50
				// shows 150 coins.
				int softGained = chest.MinSC + data.Reward.Soft;
				pnlCoins.SetActive(softGained > 0);
				lblCoins.text = softGained.ToString();

				int hardGained = chest.MinHC + data.Reward.Hard;
				pnlGems.SetActive(hardGained > 0);
				lblGems.text = hardGained.ToString();
			}


			private void SetInGameCost(ShopOfferMessage data)
			{
				lblLocalizedPrice.gameObject.SetActive(false);

				// Gems take precedence when both in-game prices are set.
				if(data.PriceHard > 0)
				{
					lblInGamePrice.text = data.PriceHard.ToString();
					imgCostIcon.sprite = imgGem;
				}
				else if(data.PriceSoft > 0)
				{
					lblInGamePrice.text = data.PriceSoft.ToString();
					imgCostIcon.sprite = imgCoin;
				}
			}


			private void SetImage(Texture2D texture)
			{
				if(texture != null)
				{
					// The sprite covers the whole texture, with its pivot at the bottom-left
					// corner.
					imgBanner.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
					imgBanner.gameObject.SetActive(true);
				}

				// The loaded callback fires even when there is no texture.
				if(onLodingFinished != null)
				{
					onLodingFinished.Invoke();
				}
			}

			private void OnOfferImageLoaded(Texture2D texture)
			{
				// Downloaded textures go into the external texture cache under the image name with
				// the current time, so the next Init finds them without downloading.
				ExternTextureManager.CacheTextureData cache = new ExternTextureManager.CacheTextureData
				{
					Timestamp = TimeUtils.UnixTimeNow(),
					FileName = imageName,
					Texture = texture
				};

				Root.Instance.Res.ExTextureLoader.AddTexture(imageName, cache, true);

				SetImage(texture);
			}

			private void OnOfferImageFailed(string error)
			{
				if(onLodingFailed != null)
				{
					onLodingFailed.Invoke();
				}
			}
		}
	}
}
