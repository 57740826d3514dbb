/*
 * A card offer variant of the shop card. It sets the free state from a purchase count instead of a
 * timed lock, and shows a counter bar of owned copies for the card. Init and Refresh store the
 * count before calling the base, so the overridden CheckUserTimedEffects sees it. Both then set up
 * the counter bar.
 */
using System;
using UnityEngine;
using App.Db;
using App.Usr;
using App.Usr.Data;
using UnityEngine.UI;

namespace App.Ui
{
	public sealed class ShopCardOfferController : ShopCardController
	{
		[SerializeField] private CardCounterBar cardCounterBar;
		[SerializeField] private Text lblCardOfferCount;

		public bool IsFreeItem { get; private set; }

		public int AlreadyBought { get; private set; }

		protected override void Awake ()
		{
			base.Awake ();
		}

		public void Init (ShopItemData data, bool isFreeItem, int alreadyBought, StoreItem storeItem = null)
		{
			IsFreeItem = isFreeItem;
			AlreadyBought = alreadyBought;

			base.Init (data, storeItem);

			SetupCounterBar ();
		}

		public void Refresh (int alreadyBought)
		{
			AlreadyBought = alreadyBought;
			base.Refresh ();

			SetupCounterBar ();
		}

		public void UpdateTimer (string countdown)
		{
			// Only paid offers take the countdown text; a free item keeps its label.
			if (!Data.IsFree)
				View.SetCountdown (countdown);
		}

		protected override void CheckUserTimedEffects ()
		{
			if (IsFreeItem) {
				View.ShowCountdown (true);
				// A free offer counts as collected once it has been bought at least once.
				if (AlreadyBought > 0) {
					View.SetIsCollected (true);
					lblCardOfferCount.gameObject.SetActive (false);
					Data.IsFree = false;
				} else {
					View.SetIsCollected (false);
					lblCardOfferCount.gameObject.SetActive (true);
					Data.IsFree = true;
				}
			}
		}

		private void SetupCounterBar ()
		{
			// Owned cards show progress toward the next upgrade, with the bar capped at max level.
			// Cards the user doesn't own are marked new and the bar is hidden.
			if (Context.User.Cards.ContainsKey (Data.ID)) {
				View.SetIsNew (false);
				CardInfo cardInfo = Context.User.Cards [Data.ID];
				cardCounterBar.CanPlayLvlUpFade = false;
				cardCounterBar.Show ();
				cardCounterBar.SetValues (cardInfo.Count, cardInfo.CopiesRequired);
				cardCounterBar.PlayForUpgradeAnims (cardInfo.Count >= cardInfo.CopiesRequired);
				if (cardInfo.Level >= cardInfo.MaxLevel)
					cardCounterBar.SetToMax ();
			} else {
				View.SetIsNew (true);
				cardCounterBar.Hide ();
			}
		}
	}
}
