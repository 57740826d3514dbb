/*
 * Free-reward window for a shop slot that gives either coins or unit cards, with the option to
 * watch an ad to double the reward. Init builds the main card and a doubled copy, which stays
 * hidden until an ad is watched, and wires up the claim, watch-ad and back buttons. A plain claim
 * collects once and closes after the server replies. A watched ad collects with doubling and sends
 * the claim and the double-reward request in one batch. The adWatched flag decides what Claim
 * does, how the reveal looks and which response reports completion.
 */
using System;
using App.Net.Api;
using App.Ui;
using App.Ui.Data;
using App.Usr;
using App.Usr.Data;
using Lib.Anal;
using Lib.Ui;
using UnityEngine;
using UnityEngine.Events;

namespace App.Ui
{
	public class ShopWatchAdController : ShopOfferConfirmController
	{
		[SerializeField]
		private GameObject shopCardRes;

		private ShopCardController mainCoinCard;
		private CardController mainUnitCard;

		private ShopWatchAdView shopWatchAdView;

		private bool adWatched;
		private bool doubleReward;

		/// <summary>
		/// Lightrays used for the doubled reveal; the inherited lightrays object is used for the
		/// plain reveal.
		/// </summary>
		private GameObject lightrays2;

		/// <summary>
		/// Created only when coins are claimed.
		/// </summary>
		private CustomParticlePool coinsParticlePool;

		public override void Init (object param)
		{
			shopOfferData = param as ShopOfferConfirmParams;

			shopWatchAdView = View as ShopWatchAdView;
			shopWatchAdView.Init (shopOfferData, Context);

			CreateCards ();

			shopWatchAdView.BtnClaim.onClick.AddListener (OnClaimClick);
			shopWatchAdView.BtnWatchAd.onClick.AddListener (OnWatchAdClick);
			shopWatchAdView.BtnBack.BackKeyClick = true;
			shopWatchAdView.BtnBack.InjectUiContext (Context);
			shopWatchAdView.BtnBack.onClick.AddListener (Close);
		}

		/// <summary>
		/// Offers whose ID equals the global free-coins id get coin cards; the main card's glow is
		/// hidden until the reveal, while the doubled card's glow stays on. Other offers get unit
		/// cards, and the doubled one is non-interactive, has an animated glow and shows no
		/// counter.
		/// </summary>
		private void CreateCards ()
		{
			if (shopOfferData.ID.Equals (Context.User.Data.Globals.FreeCoinsId)) {
				mainCoinCard = CreateCoinsCard (shopWatchAdView.PnlCard);
				Transform glow = mainCoinCard.transform.Find ("GlowParent");
				if (glow != null) {
					AddGlow (glow);
					glow.gameObject.SetActive (false);
				}

				ShopCardController doubledCoinCard = CreateCoinsCard (shopWatchAdView.PnlDoubledCard);
				Transform doubledGlow = doubledCoinCard.transform.Find ("GlowParent");
				if (doubledGlow != null) {
					AddGlow (doubledGlow);
				}

				lightrays = ShopHelper.AddCardLightrays (mainCoinCard.transform, new Vector3 (0.7f, 0.7f, 1f));
			} else {
				mainUnitCard = CreateUnitCard (shopWatchAdView.PnlCard);
				CardController doubledUnitCard = CreateUnitCard (shopWatchAdView.PnlDoubledCard);
				doubledUnitCard.View.CardButton.interactable = false;
				doubledUnitCard.View.CardGlowGo.GetComponent<Animator> ().enabled = true;
				doubledUnitCard.View.CardGlowGo.SetActive (true);
				doubledUnitCard.ShowCardCounter (false);

				lightrays = ShopHelper.AddCardLightrays (mainUnitCard.transform, new Vector3 (0.7f, 0.7f, 1f));
			}
		}

		/// <summary>
		/// Instantiates the shop card prefab, shows the store item's amount as its countdown text,
		/// disables buying, and places the card under the given parent.
		/// </summary>
		private ShopCardController CreateCoinsCard (RectTransform parent)
		{
			float scAmount = shopOfferData.ShopCard.StoreItem.Amount;
			GameObject shopCard = GameObject.Instantiate (shopCardRes);
			ShopCardController card = shopCard.GetComponent<ShopCardController> ();
			card.InjectUiContext (Context);
			ShopCardController.ShopItemData shopItemData = new ShopCardController.ShopItemData (shopOfferData.ShopCard.Data);
			card.Init (shopItemData, shopOfferData.ShopCard.StoreItem);

			card.TimeUserEffect = null;
			card.View.SetCountdown (scAmount.ToString ());
			card.View.ShowName (false);
			card.View.SetCardType (shopItemData.Type.ToString ().ToLower ());
			card.View.SetIsCollected (false);
			card.View.FreeCardHighlight.SetActive (false);
			card.View.BtnBuy.interactable = false;

			shopWatchAdView.AddUnitCard (shopCard, parent);

			return card;
		}

		private void AddGlow (Transform parent)
		{
			GameObject glow = Context.ResourceManager.Instantiate ("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/CardRevealGlow");
			glow.transform.SetParent (parent);
			glow.transform.localScale = Vector3.one;
			glow.transform.localPosition = Vector3.zero;
			glow.transform.localRotation = Quaternion.Euler (Vector3.zero);
		}

		/// <summary>
		/// After an ad, the reward has already been collected, so Claim only closes the window.
		/// </summary>
		private void OnClaimClick ()
		{
			if (adWatched) {
				Close ();
			} else {
				CollectFreeStuff ();
			}
		}

		/// <summary>
		/// Sends the claim and reveals the cards at once without waiting for the server. For coins,
		/// Amount 50 becomes 100 after an ad, and that value feeds the HUD update and the title.
		/// For cards, the counter shows the owned count plus 1, or plus 2 after an ad, so a count
		/// of 3 shows 4 or 5.
		/// </summary>
		private void CollectFreeStuff ()
		{
			Root.Instance.UiManager.ShowNetActionLoading (true);

			float doubledSC = 0f;

			if (shopOfferData.ID.Equals (Context.User.Data.Globals.FreeCoinsId)) {
				CreateCoinsParticles ();

				doubledSC = shopOfferData.ShopCard.StoreItem.Amount * (doubleReward ? 2 : 1);
				HudHelper.EnableManualScUpdate ((int)doubledSC, doubleReward ? 1 : 0);
				if (doubleReward) {
					DoubleReward ((int)doubledSC);
				}

				Context.User.Actions.BuyCoins (shopOfferData.SlotId, OnClaimResponse);
			} else {
				// cards
				CardInfo cardInfo = null;
				if (Context.User.Cards.ContainsKey (shopOfferData.ID)) {
					cardInfo = Context.User.Cards [shopOfferData.ID];
				} else {
					cardInfo = BaseCardContentLoader.CreateUnitInfo (Context.User.Data.Units [shopOfferData.ID], 1);
				}

				mainUnitCard.SetCardCounter (cardInfo.Count + (doubleReward ? 2 : 1), cardInfo.CopiesRequired);

				Context.User.Actions.BuyCardsOffer (shopOfferData.ID, shopOfferData.SlotId, OnClaimResponse);
			}

			RevealCards ();
		}

		/// <summary>
		/// Does nothing when no ad is ready. After the ad, actions are delayed so that the claim
		/// and DoubleReward are sent together in that order when flushed.
		/// </summary>
		private void OnWatchAdClick ()
		{
			if (Root.Instance.AdController.IsReady ()) {
				Root.Instance.AdController.Show (() => {
					doubleReward = true;
					adWatched = true;

					Root.Instance.Session.User.Actions.DelayActions ();
					CollectFreeStuff ();
					Root.Instance.Session.User.Actions.DoubleReward (OnDoubleRewardResponse);
					Root.Instance.Session.User.Actions.FlushActions ();
				});
			}
		}

		/// <summary>
		/// Only a plain claim disables the buttons, closes after one second and reports completion
		/// here; after an ad, OnDoubleRewardResponse reports it instead.
		/// </summary>
		private void OnClaimResponse (EmptyResponse resp)
		{
			Root.Instance.UiManager.HideNetActionLoading();
			if (!adWatched) {
				shopWatchAdView.DisableButtons ();
				Invoke ("Close", 1f);
				if (shopOfferData.OnBuyCompleted != null) {
					shopOfferData.OnBuyCompleted (string.Empty, 0, 0, 0);
				}
			}
		}

		private void RevealCards ()
		{
			Context.SoundManager.PlaySfx ("ChestItemReveal");
			if (adWatched) {
				shopWatchAdView.ShowDoubledReward ();
				shopWatchAdView.SetDescription (Context.TextManager.GetText ("STR_SHOP_CLAIM_DOUBLED"));
				lightrays2 = ShopHelper.AddCardLightrays (shopWatchAdView.PnlCard.parent, Vector3.one);
				lightrays2.SetActive (true);
			} else {
				shopWatchAdView.HideButtons ();
				lightrays.SetActive (true);
			}

			if (mainCoinCard != null) {
				Transform glow = mainCoinCard.transform.Find ("GlowParent");
				glow.gameObject.SetActive (true);
				if (coinsParticlePool != null) {
					// An ad adds 7 particles to the pool's count before emitting.
					coinsParticlePool.ParticleCount += adWatched ? 7 : 0;
					coinsParticlePool.Emit (true, null);
				}
			} else if (mainUnitCard != null) {
				mainUnitCard.View.CardGlowGo.SetActive (true);
			}

			shopWatchAdView.ShowParticles (true);
		}

		private void DoubleReward (int doubledSC)
		{
			if (shopOfferData.ID.Equals (Context.User.Data.Globals.FreeCoinsId)) {
				shopWatchAdView.SetTitle (doubledSC.ToString () + " " + Context.TextManager.GetText ("STR_COINS_UI_CZECH"));
				mainCoinCard.View.SetCountdown (doubledSC.ToString ());
			}
		}

		/// <summary>
		/// Card offers refresh the inherited unit card before completion is reported.
		/// </summary>
		private void OnDoubleRewardResponse (DoubleRewardResponse resp)
		{
			if (!shopOfferData.ID.Equals (Context.User.Data.Globals.FreeCoinsId)) {
				RefreshCard (UnitCardCntr);
			}

			if (shopOfferData.OnBuyCompleted != null) {
				shopOfferData.OnBuyCompleted (string.Empty, 0, 0, 0);
			}
		}

		/// <summary>
		/// Spawns the coin particle effect on the scene canvas at CustomParticleParent's position,
		/// and each finished particle bumps the HUD coin panel.
		/// </summary>
		private void CreateCoinsParticles ()
		{
			GameObject go = Root.Instance.UiManager.Resources.GetGameObjectRes ("UiCoinsParticles");
			coinsParticlePool = GameObject.Instantiate (go, Root.Instance.UiManager.Env.SceneCanvas.transform).GetComponent<CustomParticlePool> ();
			coinsParticlePool.OnParticleFinish = hudCntrl.HudDataLoader.CoinsPanelBump;

			RectTransform itemRectTransform = coinsParticlePool.transform as RectTransform;
			itemRectTransform.localScale = Vector3.one;
			itemRectTransform.position = shopWatchAdView.CustomParticleParent.position;
		}

		private void Close ()
		{
			shopWatchAdView.ShowParticles (false);
			Context.WindowManager.CloseWindow (name);
		}
	}
}
