/*
 * Draws a shop card from ShopItemData. It sets the name and a background set chosen by item type
 * or hero rarity, and loads the icon asynchronously. It then shows either a localized store price,
 * a coin or gem cost, or the FREE label. The controllers call the other setters to toggle the
 * countdown, collected state, new badge, ribbons and whole background.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Lib.Ui.Comp;
using Dbg;
using App.Usr.Data;
using App.Db;

namespace App.Ui
{
	public class ShopCardView : MonoBehaviour
	{
		public CButton BtnBuy;

		[SerializeField] private Text lblName;
		[SerializeField] private Text lblPrice;
		[SerializeField] private Text lblLocalizePrice;
		[SerializeField] private Text lblCountdown;
		[SerializeField] private Text lblCollected;
		[SerializeField] private Sprite imgCoin;
		[SerializeField] private Sprite imgGem;

		[SerializeField] private Image imgIcon;
		[SerializeField] private Image imgBg;
		[SerializeField] private Image imgEmboss;
		[SerializeField] private Image imgBottomLine;
		[SerializeField] private Image imgPriceIcon;
		[SerializeField] private GameObject pnlPrice;
		[SerializeField] private GameObject imgBgWhole;
		[SerializeField] private GameObject imgNew;
		[SerializeField] private GameObject bonusRibbon;
		[SerializeField] private GameObject discountRibbon;
		[SerializeField] private List<TypeDef> typeDef; 

		public GameObject FreeCardHighlight { get; set; }

		public virtual void Init (ShopCardController.ShopItemData data, Lib.Ui.UiContext context)
		{
			lblName.text = data.Name;

			if (data.Type == ShopCardController.ShopItemData.ItemType.HERO) {
                // Heroes pick their background by unit rarity, using SpritePath as the unit key.
                // The rarity is lowercased to match TypeDef names.
                string rarity = context.User.Data.Units[data.SpritePath].Rarity;
                SetCardType(rarity.ToLower());
				// Portrait stars default to 1 for cards the user doesn't own.
				int heroStars = 1;
				if (context.User.Cards.ContainsKey (data.ID)) {
					heroStars = context.User.Cards [data.ID].Stars;
				}
				Root.Instance.StartCoroutine (
					Root.Instance.AsyncFactory.Ui.GetCardPortrait (data.SpritePath, heroStars, spr => {
						// The image may be destroyed before the sprite arrives, so the callback
						// checks it first.
						if (imgIcon != null)
							imgIcon.sprite = spr;
					}, imgIcon, true));
			} else {
				// Other types use the lowercased enum name; CHEST looks up "chest".
				SetCardType (data.Type.ToString().ToLower());
				Root.Instance.AsyncFactory.Ui.GetShopItemIcon (data.SpritePath, (spr) => {
					if (imgIcon != null)
						imgIcon.sprite = spr;
				}, imgIcon);
			}

			if (!data.IsFree) {
				// A non-empty Price is a store price string and hides the coin or gem panel.
				// Otherwise the SC or HC cost is shown.
				if (!string.IsNullOrEmpty (data.Price)) {
					pnlPrice.SetActive (false);
					lblLocalizePrice.text = data.Price;
				} else {
					SetSingleCost (data);
				}
			}
			else {
				// Free items reuse the countdown label to show the localized FREE text in upper
				// case.
				SetCountdown (context.TextManager.GetText ("STR_FREE").ToUpper ());
			}
		}

		public void ShowCountdown (bool state)
		{
			// Showing or hiding the countdown always hides the price panel.
			pnlPrice.SetActive (false);
			lblCountdown.gameObject.SetActive (state);
		}

		public void SetCountdown (string countdown)
		{
			lblCountdown.text = countdown;
		}

		public void SetWholeBG (bool visible)
		{
			imgBgWhole.SetActive (visible);
		}

		public void SetIsNew (bool state)
		{
			if (imgNew != null)
				imgNew.SetActive (state);
		}

		public void HideBottomLine ()
		{
			imgBottomLine.gameObject.SetActive (false);
		}

		public void ShowName (bool state)
		{
			lblName.gameObject.SetActive (state);
		}

		public void ShowLocalizedPrice (bool state)
		{
			lblLocalizePrice.gameObject.SetActive (state);
		}

		public void ShowBonusRibon (bool state)
		{
			if (bonusRibbon != null)
				bonusRibbon.SetActive (state);
		}

		public void ShowDiscountRibbon (bool state)
		{
			if (discountRibbon != null)
				discountRibbon.SetActive (state);
		}

		public void SetIsCollected (bool state)
		{
			// Relies on FreeCardHighlight having been created by AddFreeCardHighlight.
			FreeCardHighlight.SetActive (!state);
			BtnBuy.interactable = !state;
			BtnBuy.SetGrayscale (state ? 1 : 0);
			// Toggling the object off and on re-runs the button's OnDisable and OnEnable handlers
			// after its state has changed.
			BtnBuy.gameObject.SetActive (false);
			BtnBuy.gameObject.SetActive (true);
			if (lblCollected != null)
				lblCollected.gameObject.SetActive (state);
		}

		private void SetSingleCost (ShopCardController.ShopItemData data)
		{
			// SC takes precedence. With both at zero, the price label and icon keep their previous
			// values.
			if (data.SC > 0) {
				lblPrice.text = data.SC.ToString ();
				imgPriceIcon.sprite = imgCoin;
			} else if (data.HC > 0) {
				lblPrice.text = data.HC.ToString ();
				imgPriceIcon.sprite = imgGem;
			}
		}

		private void SetCardType (string type)
		{
			// With no matching TypeDef, the current sprites stay in place.
			TypeDef set = typeDef.Find (x => x.Name.Equals (type));
			if (set != null) {
				imgBg.sprite = set.Bg;
				imgEmboss.sprite = set.Emboss;
				imgBottomLine.sprite = set.BottomLine;
			}
		}

		/// <summary>
		/// Sprite set assigned in the inspector, keyed by a lowercase type or rarity name.
		/// </summary>
		[System.Serializable]
		public class TypeDef
		{
			public string Name;
			public Sprite Bg;
			public Sprite Emboss;
			public Sprite BottomLine;
		}
	}
}
