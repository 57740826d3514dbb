/*
 * Presents the gem subscription panel for its controller: buy and collect buttons, icon, price and
 * description labels, and two countdown labels. A loading object is shown until content is ready.
 */
using UnityEngine;
using Lib.Ui.Comp;
using UnityEngine.UI;

namespace App.Ui
{
	public class GemsSubscriptionView : MonoBehaviour
	{
		public CButton BtnBuySubscription;
		public CButton BtnCollectSubscription;
		public Image ImgSubscIcon;

		[SerializeField] private GameObject pnlSubscription;
		[SerializeField] private GameObject pnlSubscriptionContent;
		[SerializeField] private Text lblSubscriptionPrice;
		[SerializeField] private Text lblSubscriptionDesc;
		[SerializeField] private Text lblMonthlyCountdown;
		[SerializeField] private Text lblPickUpCountdown;
		[SerializeField] private Text lblCollect;
		[SerializeField] private GameObject netLoadingGo;

		public void Init (bool withSubscription)
		{
			// Outside the experiment the panel is hidden. Inside it, content stays hidden behind
			// the loading object until RefreshSubscription runs.
			pnlSubscription.SetActive (withSubscription);
			if (withSubscription) {
				pnlSubscriptionContent.SetActive (false);
				netLoadingGo.SetActive (true);
			}
		}

		public void SetMonthlyCountdown (string countdown)
		{
			lblMonthlyCountdown.text = countdown;
		}

		public void SetPickUpCountdown (string countdown)
		{
			lblPickUpCountdown.text = countdown;
		}


		public void InitSubscription (bool hasSubscription, string localizedPrice, string desc)
		{
			lblSubscriptionPrice.text = localizedPrice;
			lblSubscriptionDesc.text = desc;

			RefreshSubscription (hasSubscription);
		}

		public void RefreshSubscription (bool hasSubscription)
		{
			// Exactly one of buy or collect is visible, and the monthly countdown shows only with
			// an active subscription.
			BtnBuySubscription.gameObject.SetActive (!hasSubscription);
			BtnCollectSubscription.gameObject.SetActive (hasSubscription);
			lblMonthlyCountdown.gameObject.SetActive (hasSubscription);

			// Reveals the content and ends the loading state set by Init.
			pnlSubscriptionContent.SetActive (true);
			netLoadingGo.SetActive (false);
		}

		public void CanPickUp (bool state)
		{
			// When state is false, the pickup countdown replaces the collect label, and the button
			// is disabled and fully grayscaled.
			lblPickUpCountdown.gameObject.SetActive (!state);
			lblCollect.gameObject.SetActive (state);

			BtnCollectSubscription.interactable = state;
			BtnCollectSubscription.SetGrayscale (state ? 0 : 1); 
		}

	}
}
