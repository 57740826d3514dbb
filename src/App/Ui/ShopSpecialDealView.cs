/*
 * Popup view for the special offer. It shows a countdown or a one-time label, either the store's
 * localized price or an in-game price with a coin or gem icon, and it hosts the offer prefab. The
 * controller drives it through Init, SetTimer, SetLocalizedPrice, AddOffer and EnableButtons.
 */
using App.Net.Api;
using App.Usr;
using Lib.Anal;
using Lib.Ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Comp;


namespace App.Ui
{
	public class ShopSpecialDealView : Lib.Ui.Window
	{
		public CButton BtnBuy;
		public CButton BtnRefuse;
		[SerializeField]
		private TextMeshProUGUI lblTimer;
		[SerializeField]
		private TextMeshProUGUI lblLocalizedPrice;
		[SerializeField]
		private TextMeshProUGUI lblInGamePrice;
		[SerializeField]
		private RectTransform contentParent;
		[SerializeField]
		private Image imgCostIcon;
		[SerializeField]
		private Sprite imgCoin;
		[SerializeField]
		private Sprite imgGem;

		/// <summary>
		/// One-time offers put a fixed text in the timer label, and the timer panel is hidden when
		/// LastsUntil is -1.
		/// </summary>
		public void Init (App.Usr.Data.Inbox.ShopOfferMessage data, UiContext context)
		{
			if (data.IsOneTimeOffer) {
				lblTimer.text = context.TextManager.GetText ("STR_ONE_TIME_OFFER");
			}

			if (data.IsInGamePurchase ()) {
				SetInGameCost (data);
			} else {
				lblInGamePrice.transform.parent.gameObject.SetActive (false);
			}

			lblTimer.transform.parent.gameObject.SetActive (data.LastsUntil != -1L);
		}

		public void SetTimer (string time)
		{
			lblTimer.text = time;
		}

		public void SetLocalizedPrice (string price)
		{
			lblLocalizedPrice.text = price;
		}

		/// <summary>
		/// Reparents the prefab and zeroes its offsets, so its edges sit on its anchors inside
		/// contentParent at unit scale.
		/// </summary>
		public void AddOffer (GameObject item)
		{
			RectTransform itemRectTransform = item.GetComponent<RectTransform> ();
			itemRectTransform.SetParent (contentParent);

			itemRectTransform.localScale = Vector3.one;
			itemRectTransform.localPosition = Vector3.zero;
			itemRectTransform.offsetMax = Vector2.zero;
			itemRectTransform.offsetMin = Vector2.zero;
		}

		public void EnableButtons (bool state)
		{
			BtnBuy.interactable = state;
			BtnRefuse.interactable = state;
		}

		/// <summary>
		/// Hides the store price. A hard price takes precedence over a soft price when both are
		/// set; when both are zero, the label and icon are left unchanged.
		/// </summary>
		private void SetInGameCost (App.Usr.Data.Inbox.ShopOfferMessage data)
		{
			lblLocalizedPrice.gameObject.SetActive (false);

			if (data.PriceHard > 0) {
				lblInGamePrice.text = data.PriceHard.ToString ();
				imgCostIcon.sprite = imgGem;
			} else if (data.PriceSoft > 0) {
				lblInGamePrice.text = data.PriceSoft.ToString ();
				imgCostIcon.sprite = imgCoin;
			} 
		}
	}
}
