/*
 * Watch-ad variant of the offer confirmation view. It adds claim and watch-ad buttons and a
 * doubled-card panel that Init hides until ShowDoubledReward swaps it in for the back and watch-ad
 * buttons.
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
	public class ShopWatchAdView : ShopOfferConfirmView
	{
		public CButton BtnClaim;
		public CButton BtnWatchAd;
		public RectTransform PnlDoubledCard;
		public RectTransform CustomParticleParent;

		public override void Init (ShopOfferConfirmController.ShopOfferConfirmParams shopOfferData, UiContext context)
		{
			base.Init (shopOfferData, context);
			PnlDoubledCard.gameObject.SetActive (false);
		}

		public void ShowDoubledReward ()
		{
			BtnBack.gameObject.SetActive (false);
			BtnWatchAd.gameObject.SetActive (false);
			PnlDoubledCard.gameObject.SetActive (true);
		}

		public void DisableButtons ()
		{
			BtnClaim.interactable = false;
			BtnWatchAd.interactable = false;
		}

		public void HideButtons ()
		{
			DisableButtons ();
			// Besides disabling both buttons, this also grays them out.
			BtnClaim.SetGrayscale (1);
			BtnWatchAd.SetGrayscale (1);
		}
	}
}
