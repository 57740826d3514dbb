/*
 * Controls one shop card. Init stores the item data and optional store item, names the buy button
 * and adds a glow to free cards. Refresh re-checks the timed locks before redrawing the
 * ShopCardView. Four free item ids from global data each map to a user timed lock; while that lock
 * exists the card shows as collected and Data.IsFree is false. Update counts the lock down once a
 * second and, when it runs out, marks the item free and redraws. Subclasses override
 * CheckUserTimedEffects to decide free state another way.
 */
using System;
using UnityEngine;
using Lib.Ui;
using App.Usr.Data;
using App.Usr;
using App.Db;

namespace App.Ui
{
	public class ShopCardController : Controller
	{
		public ShopCardView View { get; private set; }

		public ShopItemData Data { get; private set; }

		public StoreItem StoreItem { get; private set; }

		private float refreshCoundownTimer;
		/// <summary>
		/// User lock that blocks a free item. Null means no countdown runs.
		/// </summary>
		private TimedUserEffect timeUserEffect;

		public TimedUserEffect TimeUserEffect {
			get { return timeUserEffect; }
			set { timeUserEffect = value; }
		}

		public virtual void Init (ShopItemData data, StoreItem storeItem = null)
		{
			// View is fetched here rather than in Awake, so Init must run before Refresh or any
			// other use of View.
			View = GetComponent<ShopCardView> ();

			StoreItem = storeItem;
			this.Data = data;

			View.BtnBuy.SetName ("ShopItem_" + data.ID);
			AddFreeCardHighlight ();

			Refresh ();
		}

		public virtual void Refresh ()
		{
			// Must run before View.Init, because it sets Data.IsFree, which View.Init reads to
			// choose between the price and the FREE label.
			CheckUserTimedEffects ();

			View.Init (Data, Context);
		}

		public void SetWholeBG (bool visible)
		{
			View.SetWholeBG (visible);
		}

		protected virtual void CheckUserTimedEffects ()
		{
			bool isTimeEffectItem = false;

			if (Data.ID.Equals (Context.User.Data.Globals.FreeChestId)) {	//free chest
				View.BtnBuy.SetName (Context.User.Data.Globals.FreeChestId);
				timeUserEffect = Context.User.TimedLocks.Find (x => x.EffectType.Equals ("FreeChest"));
				isTimeEffectItem = true;
			} else if (Data.ID.Equals (Context.User.Data.Globals.FreeCoinsId)) {	//free coins
				View.BtnBuy.SetName (Context.User.Data.Globals.FreeCoinsId);
				timeUserEffect = Context.User.TimedLocks.Find (x => x.EffectType.Equals ("FreeSCBundle"));
				isTimeEffectItem = true;
			} else if (Data.ID.Equals (Context.User.Data.Globals.FreeAndroidGemsId)) {	//free gems android
				View.BtnBuy.SetName (Context.User.Data.Globals.FreeAndroidGemsId);
				// The Android and iOS free gem ids share the "FreeHCBundle" lock.
				timeUserEffect = Context.User.TimedLocks.Find (x => x.EffectType.Equals ("FreeHCBundle"));
				isTimeEffectItem = true;
			} else if (Data.ID.Equals (Context.User.Data.Globals.FreeIOSGemsId)) {	//free gems ios
				View.BtnBuy.SetName (Context.User.Data.Globals.FreeIOSGemsId);
				timeUserEffect = Context.User.TimedLocks.Find (x => x.EffectType.Equals ("FreeHCBundle"));
				isTimeEffectItem = true;
			}

			// For items that are not free, IsFree and the countdown visibility are left untouched.
			if (isTimeEffectItem) {
				View.ShowCountdown (true);
				if (timeUserEffect != null) {
					View.SetIsCollected (true);
					Data.IsFree = false;
				} else {
					View.SetIsCollected (false);
					Data.IsFree = true;
				}
			}
		}

		protected void AddFreeCardHighlight ()
		{
			if (Data.ID.Equals (Context.User.Data.Globals.FreeChestId) ||	//free chest
			    Data.ID.Equals (Context.User.Data.Globals.FreeCoinsId) ||	//free coins
			    Data.ID.Equals (Context.User.Data.Globals.FreeAndroidGemsId) ||	//free gems android
			    Data.ID.Equals (Context.User.Data.Globals.FreeIOSGemsId) ||	//free gems ios
			    name.Equals ("FreeOfferCard")) {	//free offer card
				// The glow is created once and reused on later calls. It becomes the card's first
				// child, so it is drawn behind the other children.
				if (View.FreeCardHighlight == null) {
					View.FreeCardHighlight = Context.ResourceManager.Instantiate ("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/ShopCardGlow");
					// The scale is saved before SetParent and restored after it, so the prefab
					// keeps its own local scale under the card.
					Vector3 scale = View.FreeCardHighlight.transform.localScale;
					View.FreeCardHighlight.transform.SetParent (transform);
					View.FreeCardHighlight.transform.SetAsFirstSibling ();
					View.FreeCardHighlight.transform.localScale = scale;

					Vector3 pos = View.BtnBuy.transform.localPosition;
					// The free offer card centers the glow; other cards place it at the buy
					// button.
					if (name.Equals ("FreeOfferCard")) {
						pos = Vector3.zero;
					}
					View.FreeCardHighlight.transform.localPosition = pos;
				}
			}
		}

		private void Update ()
		{
			#region buying item on timer	
			float time = UnityEngine.Time.time;
			if (timeUserEffect != null && time > refreshCoundownTimer) {
				double totalTime = (timeUserEffect.LastsUntil - timeUserEffect.StartedAt).TotalSeconds;
				TimeSpan timeSpan = DateTime.Now - timeUserEffect.StartedAt;

				// Remaining whole seconds. A 4-hour lock started 3 hours ago gives 3600.
				long timeLeft = (long)(totalTime - timeSpan.TotalSeconds);
				View.SetCountdown (TimeUtils.GetTimeLeft (timeLeft, TimeUtils.TimeMode.CLASSIC));
				refreshCoundownTimer = time + 1f;

				// On expiry the item becomes free again, and the card is redrawn with the FREE
				// label.
				if (timeLeft <= 0) {
					Data.IsFree = true;
					timeUserEffect = null;
					View.SetIsCollected (false);
					View.Init (Data, Context);
				}
			}
			#endregion
		}

		/// <summary>
		/// Plain data for one card. The view reads Name, Type, SpritePath, IsFree, Price, SC and HC
		/// from it.
		/// </summary>
		public class ShopItemData
		{
			public string ID;
			public string ShopID;
			public string StoreType;
			public ItemType Type;
			public bool IsFree;
			public string Name;
			public string Description;
			public string SpritePath;
			public string IconName;
			public string Price;
			public int Order;
			public int HC;
			public int HCDiscount;
			public int SC;
			public int SCDiscount;
			public string ChestID;
			public string Bonus;
			public string UnlockAt;
			public long SCDiscountTimestamp;
			public long HCDiscountTimestamp;

			public enum ItemType
			{
				COIN,
				GEM,
				CHEST,
				HERO
			}
		}
	}
}
