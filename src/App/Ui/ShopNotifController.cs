/*
 * Shows its object as a shop badge when the user lacks any of the free chest, free coin or free
 * gem timed locks, or has no purchase of the first card offer; otherwise it hides the object. It
 * rechecks on Start and whenever a free shop item is claimed, and unsubscribes on destroy unless
 * the app is quitting.
 */
namespace App.Ui
{
	using System;
	using App.Usr.Data;
	using UnityEngine;
    using static App.Usr.Data.Offers;
    using App.Db;

	/// <summary>
	/// Shop notification controller.
	/// </summary>
	public class ShopNotifController : MonoBehaviour
    {
		#region methods
		// PUBLIC METHODS
		private void Start ()
		{
			Root.Instance.Session.User.Events.OnFreeShopItemClaimed += this.Refresh;

			this.Refresh();
		}

		public void Refresh()
		{
            bool state = false;

            // Index 0 needs both card offer lists to be non-empty, or this throws.
            CardOfferData card = Root.Instance.Session.User.Offers.CardOffers[0];
            int cardPurchase = Root.Instance.Session.User.Offers.CardOfferPurchases[0];

            var freeChest = Root.Instance.Session.User.TimedLocks.Find(x => x.EffectType.Equals("FreeChest"));
            var freeSc = Root.Instance.Session.User.TimedLocks.Find(x => x.EffectType.Equals("FreeSCBundle"));
            var freeHc = Root.Instance.Session.User.TimedLocks.Find(x => x.EffectType.Equals("FreeHCBundle"));
            var freeHc100 = Root.Instance.Session.User.TimedLocks.Find(x => x.EffectType.Equals("FreeHCBundle"));

            // A null result from Find means there is no timed lock of that effect type.
            if (freeChest == null || freeSc == null || freeHc == null || freeHc100 == null || cardPurchase == 0)
            {
                state = true;
            }

            // The handler stays subscribed while the object is hidden, so a later claim can show
            // it again.
            gameObject.SetActive(state);
		}

        private void OnDestroy()
        {
            if (!Root.IsQuitting)
            {
				Root.Instance.Session.User.Events.OnFreeShopItemClaimed -= this.Refresh;
            }
        }
		#endregion
    }
}
