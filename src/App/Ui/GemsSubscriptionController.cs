/*
 * Drives the monthly gem subscription panel in the shop. Init reads the "daily_supplies"
 * experiment and the user's timed effects, then wires the buy and collect buttons to the view.
 * OnIAPLoaded fills the price and description from the monthly store package once store prices are
 * loaded. Update ticks two countdowns: one until the subscription ends and one until the next
 * pickup is allowed. Both countdowns share one refresh timer, and when either runs out the view
 * flips back to buy or to collect.
 */
using System;
using App.Usr.Data;
using App.Net.Api;
using App.Db;
using Lib.Ui;
using UnityEngine;
using Dbg;

namespace App.Ui
{
	public class GemsSubscriptionController : Controller
	{
		private GemsSubscriptionView view;
		/// <summary>
		/// Set from the "daily_supplies" experiment. When false, the view hides the whole
		/// subscription panel.
		/// </summary>
		private bool withSupscription;

		/// <summary>
		/// Game time (Time.time) after which the next countdown redraw may run. Zero forces a
		/// redraw on the next frame.
		/// </summary>
		private float refreshCoundownTimer;
		/// <summary>
		/// Active "monthly" timed effect; null means the user has no running subscription.
		/// </summary>
		private TimedUserEffect monthlySubscEffect;
		/// <summary>
		/// Lock that blocks collecting again; null means collecting is allowed.
		/// </summary>
		private TimedUserEffect pickUpSubscEffect;

		private ShopContentLoader contentLoader;
		private string endsInLabel;

		protected override void Awake ()
		{
			view = GetComponent<GemsSubscriptionView> ();
		}

		public void Init (ShopContentLoader contentLoader)
		{
			this.contentLoader = contentLoader;
			withSupscription = Root.Instance.Experimentation.Passes ("daily_supplies");

			// Prefix, with its trailing space, placed before the monthly countdown text.
			endsInLabel = Context.TextManager.GetText ("STR_ENDS_IN") + " ";

			GetTimeEffects ();
			view.Init (withSupscription);

			view.BtnBuySubscription.onClick.AddListener (BuySubscription);
			view.BtnCollectSubscription.onClick.AddListener (CollectSubscription);
		}

		public void Refresh ()
		{
			GetTimeEffects ();
			refreshCoundownTimer = 0;
			// view.Init hides the content behind the loading object until RefreshSubscription
			// runs, either through OnIAPLoaded or OnSubscriptionPurchase.
			view.Init (withSupscription);
		}

		public void OnIAPLoaded ()
		{
			StorePackage subscPackage = contentLoader.categoryGemsCntr.Packages.Find (x => x.Type == "monthly");

			Root.Instance.AsyncFactory.Ui.GetShopItemIcon ("Sprites/Shop/" + subscPackage.IconName, spr => {
				if (view.ImgSubscIcon != null)
					view.ImgSubscIcon.sprite = spr;
			}, view.ImgSubscIcon);

			string price = string.Empty;
			if (subscPackage != null)
				price = contentLoader.categoryGemsCntr.GetProductPrice (subscPackage.ID);

			string desc = Context.TextManager.GetText ("STR_SUBSCRIPTION_DESC", "value", subscPackage.GemAmount.ToString ());

			// The buy or collect button is chosen by whether a monthly effect exists. Collecting
			// is enabled only while no pickup lock is active.
			view.InitSubscription (monthlySubscEffect != null, price, desc);
			view.CanPickUp (pickUpSubscEffect == null);
		}

		public void OnSubscriptionPurchase ()
		{
			GetTimeEffects ();

			view.RefreshSubscription (monthlySubscEffect != null);
			view.CanPickUp (pickUpSubscEffect == null);
		}

		private void BuySubscription ()
		{
			string monthlyPackageId = contentLoader.categoryGemsCntr.Packages.Find (x => x.Type == "monthly").ID;

			contentLoader.categoryGemsCntr.Buy (monthlyPackageId);
		}

		private void CollectSubscription ()
		{
			Root.Instance.UiManager.ShowNetActionLoading ();
			Context.User.Actions.ClaimFreeGems ("monthly", contentLoader.categoryGemsCntr.PlatformId, (EmptyResponse resp) => {
				// The claim creates a "monthlyPickedUp" lock, which is read back here so the
				// pickup countdown starts at once.
				pickUpSubscEffect = Context.User.TimedLocks.Find (x => x.EffectType.Equals ("monthlyPickedUp"));

				refreshCoundownTimer = 0;
				view.CanPickUp (false);
				Root.Instance.UiManager.HideNetActionLoading ();
			});
		}

		private void GetTimeEffects ()
		{
			monthlySubscEffect = Context.User.TimedEffects.Find (x => x.EffectType.Equals ("monthly"));
			pickUpSubscEffect = Context.User.TimedLocks.Find (x => x.EffectType.Equals ("monthlyPickedUp"));
		}

		private void Update ()
		{
			#region Collecting, picking up subscription

			float time = UnityEngine.Time.time;
			UpdatePickUpSubscription (time);
			UpdateMontlySubscription (time);

			#endregion
		}

		private void UpdateMontlySubscription (float time)
		{
			if (monthlySubscEffect != null && time > refreshCoundownTimer) {
				// Time left is the effect's full length minus the time elapsed since it started,
				// truncated to whole seconds. A 30-day effect started 29 days ago gives 86400.
				double totalTime = (monthlySubscEffect.LastsUntil - monthlySubscEffect.StartedAt).TotalSeconds;
				TimeSpan timeSpan = DateTime.Now - monthlySubscEffect.StartedAt;

				long timeLeft = (long)(totalTime - timeSpan.TotalSeconds);
				view.SetMonthlyCountdown (endsInLabel + TimeUtils.GetTimeLeft (timeLeft, TimeUtils.TimeMode.CLASSIC));
				// Throttles redraws to about once per second.
				refreshCoundownTimer = time + 1f;

				// On expiry the effect is dropped and the view shows the buy button again.
				if (timeLeft <= 0) {
					monthlySubscEffect = null;
					view.RefreshSubscription (false);
				}
			}
		}

		private void UpdatePickUpSubscription (float time)
		{
			if (pickUpSubscEffect != null && time > refreshCoundownTimer) {
				double totalTime = (pickUpSubscEffect.LastsUntil - pickUpSubscEffect.StartedAt).TotalSeconds;
				TimeSpan timeSpan = DateTime.Now - pickUpSubscEffect.StartedAt;

				long timeLeft = (long)(totalTime - timeSpan.TotalSeconds);
				view.SetPickUpCountdown (TimeUtils.GetTimeLeft (timeLeft, TimeUtils.TimeMode.CLASSIC));
				refreshCoundownTimer = time + 1f;

				// On expiry the lock is dropped and the collect button is enabled again.
				if (timeLeft <= 0) {
					pickUpSubscEffect = null;
					view.CanPickUp (true);
				}
			}
		}
	}
}
