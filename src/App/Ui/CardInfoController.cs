/*
 * Shows a card's details window and runs its upgrade flow. Init takes a Param, subscribes to
 * window open/close and user level-up events, and calls Refresh. Refresh fills the view, stars,
 * stats, perks and description from the param and, for the player's own units, from the session's
 * card collection, then starts loading the portrait. The upgrade button starts the LevelUp
 * coroutine, which checks the soft-currency cost, locks the buttons, plays the consume and level
 * animations, and waits for the server response before refreshing and playing the stat and perk
 * animations. Opening lifts the HUD above the last window, and closing restores its saved sorting
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Net.Api;
using App.Usr;
using App.Usr.Data;
using Lib;
using Lib.Res;
using Lib.Ui;
using UnityEngine;
using App.Db;

namespace App.Ui
{
	public class CardInfoController : WindowController
	{
		/// <summary>
		/// Options passed to Init. For the player's own units, UnitId selects the card from the
		/// user's collection and replaces CardInfo; for enemy units the supplied CardInfo is kept.
		/// Refresh reads UnitDefintion without a null check.
		/// </summary>
		public class Param {
			public string UnitId;
			public string SpecialText;
			public bool EnemyUnit;
			public UnitDefinition UnitDefintion;
			public CardInfo CardInfo;
		}

		[SerializeField]
		private CardInfoFactory factory;
		[SerializeField]
		private CardInfoView view;
		[SerializeField]
		private CardSpriteLoader spriteLoader;
		[SerializeField]
		private StatsController stats;
		[SerializeField]
		private PerksController perks;
		[SerializeField]
		private UnitDescription unitDescription;
		[SerializeField]
		private CardSettings CardSettings;
		[SerializeField]
		private StarsController starsController;
		[SerializeField]
		private float particleRadius = 1.2f;
		[SerializeField]
		private int maxParticles = 8;

		/// <summary>
		/// HUD sorting order saved by AcquireHud when the window opens and restored by ReleaseHud
		/// when it closes.
		/// </summary>
		private int lastHudOrder;
		private MainHudController hudCntrl;
		/// <summary>
		/// Set by the user level-up event during an upgrade and cleared when the summoner level-up
		/// window opens; LevelUp reads it after the animations.
		/// </summary>
		private bool playerLvlUpFlag;
		private FullScreenWindowCloser fullScreenCloser;
		private Param param;
		/// <summary>
		/// True while the portrait coroutine started in Refresh is running; PlayLevelUpAnim waits
		/// for it before switching portraits.
		/// </summary>
		private bool loadingInitialPortrait;
		/// <summary>
		/// Cached by Refresh so EnableButtons can put the upgrade button back in the right state
		/// after a level-up.
		/// </summary>
		private bool canDoUpgrade;

		protected override void Awake ()
		{
			base.Awake ();
			// hudCntrl stays null if no main frame controller is found.
			MainFrameController frame = Root.Instance.UiManager.GetController<MainFrameController>();
			if (frame != null)
			{
				hudCntrl = frame.Hud<MainHudController>();
			}
		}

		public override void Init (object param)
		{
			this.param = param as Param;
			View.OpenStart += OnOpenStarted;
			View.CloseFinished += OnCloseFinished;
			// Subscribed here and removed in Reset; the handler only records that a level-up
			// happened.
			Context.User.Events.OnLeveledUp += OnPlayerLeveledUp;
			view.SetCloseButtonAction(OnClose, Root.Instance.UiManager.Context);
			Refresh ();
		}

		void Refresh()
		{
			view.Initialize ();
			UnitDefinition unitDef = param.UnitDefintion;
			CardInfo cardInfo = param.CardInfo;

			// TryGetValue sets cardInfo to null when UnitId isn't owned, so an unowned card shows
			// one star, no level text and a level-1 price.
			if (!param.EnemyUnit)
			{
				Root.Instance.Session.User.Cards.TryGetValue(param.UnitId, out cardInfo);
			}

			int stars = (cardInfo != null) ? cardInfo.Stars : 1;
			string cardName = TextUtils.GetUnitName(unitDef.Name, stars, Root.Instance.Text);
			string rarityName = TextUtils.GetUnitRarity(unitDef.Rarity, Context);
			string description = TextUtils.GetUnitDescription(unitDef.Description);
			CardSettings.RaritySettings raritySettings = CardSettings.GetRaritySettings(unitDef.Rarity);
			KeyValuePair<int, int> copiesCount = CardInfoUtils.GetCopiesCount(unitDef, cardInfo);
			// Needs an own card with enough copies. With CopiesRequired 10, a Count of 10 allows
			// the upgrade and a Count of 9 does not.
			canDoUpgrade = !param.EnemyUnit && cardInfo != null && cardInfo.Count >= cardInfo.CopiesRequired;
			bool isMaxLevel = cardInfo != null && cardInfo.Level >= cardInfo.MaxLevel;
			int upgradePrice = Data().Utils.GetLevelUpPrice((cardInfo != null) ? cardInfo.Level : 1, unitDef.Rarity);
			starsController.SetStars(stars);
			view.SetName(cardName);
			view.SetRarityName(rarityName);
			view.SetRarityColor(raritySettings);

			// Looked up again on every Refresh; the handler is assigned, not added, so repeated
			// refreshes don't stack handlers.
			fullScreenCloser = GetComponentInChildren<FullScreenWindowCloser>();

			if (fullScreenCloser != null)
			{
				fullScreenCloser.OnClick = OnClose;
			}
				
			view.SetCounterValues(copiesCount.Key, copiesCount.Value);
			// Builds the localized level label followed by level/max, such as 3/10; null is passed
			// when there is no card.
			view.SetLevelText((cardInfo != null) ? string.Format("{0} {1}/{2}", Text().GetText("STR_LEVEL"), cardInfo.Level, cardInfo.MaxLevel) : null);
			view.ShowUpgradeSection(!param.EnemyUnit);
			if (!string.IsNullOrEmpty(param.SpecialText))
			{
				view.ShowSpecialText(param.SpecialText);
			}

			// fromLevel is 0 without card info; canDoUpgrade is then false, so the button stays
			// inactive.
			InitUpgrade(canDoUpgrade, isMaxLevel, upgradePrice, (cardInfo != null) ? cardInfo.Level : 0);
			stats.Init(unitDef, cardInfo, canDoUpgrade);
			perks.Init(unitDef, cardInfo, factory);
			unitDescription.Init(description);
			// Cleared by the loader's completion callback.
			loadingInitialPortrait = true;
			StartCoroutine(spriteLoader.LoadPortraitAnimation(unitDef, stars, 0.5f, delegate() { loadingInitialPortrait = false; }, GetComponent<Canvas>().sortingOrder + 100));
		}

		public void ShowLevelUpWindow(int fromLevel)
		{
			// Cleared so a later upgrade without a player level-up doesn't open this window again.
			playerLvlUpFlag = false;
			Context.WindowManager.OpenWindow(RCUiConfig.Window.NewSummonerLevelUpWindow, SummonerLevelUpController.OpenAfter.OTHER, true);
		}

		public override void Reset()
		{
			// These handlers are assigned null rather than unsubscribed, so any other subscribers
			// are dropped as well.
			View.OpenFinished = null;
			View.OpenStart = null;
			View.CloseFinished = null;
			Context.User.Events.OnLeveledUp -= OnPlayerLeveledUp;

			spriteLoader.Reset();
			view.Reset();
			perks.Reset();

			loadingInitialPortrait = false;
		}

		private void OnPlayerLeveledUp(int level)
		{
			playerLvlUpFlag = true;
		}

		private void InitUpgrade(bool canDoUpgrade, bool isMaxLevel, int price, int fromLevel)
		{
			// The closure captures the price and level from this Refresh. Each level-up calls
			// Refresh again, so the button always uses current values.
			view.SetUpgradeButtonAction(() => { StartCoroutine(LevelUp(param.UnitId, price, fromLevel)); }, param.UnitId);
			view.SetUpgradeButtonActive(canDoUpgrade);
			view.SetToMaxLevel(isMaxLevel);
			view.SetUpgradePrice(price);
		}

		private void CreateXpParticles(int count)
		{
			// Caps the emitted particles; for example, 20 XP with maxParticles 8 emits 8.
			count = Math.Min(count, maxParticles); 
			var prefab = Root.Instance.UiManager.Resources.GetGameObjectRes("UiXpParticles");
			var particle = Instantiate(prefab, view.GetLevelUpEffectTransform()).GetComponent<CustomParticlePool>();
			particle.OnParticleFinish = hudCntrl.HudDataLoader.XpPanelBump;
			particle.ParticleCount = count;
			particle.radius = particleRadius;

			// Resets scale and position so the effect sits on the level-up anchor whatever values
			// the prefab carries.
			var ptran = particle.transform as RectTransform;
			ptran.localScale = Vector3.one;
			particle.transform.localPosition = Vector3.zero;

			particle.Emit(true);
		}

		private IEnumerator LevelUp(string unitId, int price, int fromLevel)
		{
			UnitDefinition unitDef = param.UnitDefintion;

			var cost = new Cost { Soft = price };
			// If the user can't pay, a not-enough-resources box offers to close all windows and
			// open the coins shop.
			if (Root.Instance.Session.User.CanPay(cost))
			{
				DisableButtons();
				Root.Instance.UiManager.ShowNetActionLoading(true);

				LevelUpUnitResponse response = null;
				int startingPlayerLevel = Context.User.Level;
				// XP is worked out from the pre-upgrade level before the request. The HUD is told
				// to expect it, using the same particle cap as CreateXpParticles.
				int xpGained = Context.User.Data.Utils.GetLevelUpXpGain(fromLevel, param.UnitDefintion.Rarity);

				if (xpGained > 0)
				{
					HudHelper.EnableManualXpUpdate(xpGained, Math.Min(xpGained, maxParticles));
				}

				// The animation plays before the level-up request is sent.
				yield return StartCoroutine(PlayLevelUpAnim(unitDef, fromLevel, xpGained));

				float startTime = Time.time;
				Context.User.Actions.LevelUpUnit(unitId, (LevelUpUnitResponse x) => { response = x; } );
				// Exits only after a response has arrived and one second has passed since the
				// request; until then the buttons stay disabled.
				while (response == null || (Time.time - startTime < 1f))
				{
					yield return null;
				}

				// Refreshes the view with the new card data before the stat and perk animations
				// run.
				OnUnitLevelUp(unitId, response);
				Root.Instance.UiManager.HideNetActionLoading();
				yield return StartCoroutine(stats.PlayStatsChangedAnim());
				yield return StartCoroutine(perks.PlayNewPerksAnim());

				// True only if the user's level rose while this upgrade ran.
				if (playerLvlUpFlag)
				{
					ShowLevelUpWindow(startingPlayerLevel);
				}

				// The close controls return, and the upgrade button follows canDoUpgrade as
				// recomputed by Refresh.
				EnableButtons();
			}
			else
			{
				UiMessageBox.OpenNotEnoughResources(cost, delegate()
				{
					Root.Instance.UiManager.WindowManager.CloseAllWindows();
					HudHelper.OpenShop(ShopContentLoader.CoinsCategory);
				});
			}
		}

		private IEnumerator PlayLevelUpAnim(UnitDefinition unitDef, int fromLevel, int xpGained)
		{
			view.ShowEvolutionEffect(false);
			view.ShowLevelEffect(false);
			yield return StartCoroutine(view.PlayConsumeCardAnim());

			// The portrait switch must not start until the initial portrait has finished loading.
			while (loadingInitialPortrait)
			{
				yield return null;
			}

			if (xpGained > 0)
			{
				CreateXpParticles(xpGained);
			}

			// Crossing a star threshold plays the evolution effect and the star animation. For
			// example, if level 4 maps to 1 star and level 5 to 2, upgrading from 4 evolves the
			// card.
			int starsNow = CardInfoUtils.GetStars(unitDef, fromLevel);
			int starsAfter = CardInfoUtils.GetStars(unitDef, fromLevel + 1);

			if (starsNow != starsAfter)
			{
				Root.Instance.Sound.PlaySfx("Player_levelup");
				view.ShowEvolutionEffect(true);
				yield return StartCoroutine(spriteLoader.SwitchUnitsAnimation(unitDef, starsAfter));
				// Not awaited, so the coroutine ends while the stars animate; OnClose calls
				// starsController.Finish.
				StartCoroutine(starsController.PlayStarAddAnimation(starsAfter));
			}
			else
			{
				Root.Instance.Sound.PlaySfx("LevelUp");
				view.ShowLevelEffect(true);
				yield return StartCoroutine(spriteLoader.SwitchUnitsAnimation(unitDef, starsAfter));
			}
		}

		private void OnOpenStarted(Window window)
		{
			AcquireHud ();
		}

		private void OnCloseFinished(Window window)
		{
			ReleaseHud ();
		}

		private void ReleaseHud()
		{
			hudCntrl.HudView.SetSortingOrder (lastHudOrder);
		}

		private void AcquireHud()
		{
			// Saves the current order, then places the HUD 200 above the topmost window canvas so
			// it draws over this window.
			lastHudOrder = hudCntrl.HudView.GetSortingOrder();
			int curOrder = Root.Instance.UiManager.WindowManager.GetLastWindowCanvasOrder();
			hudCntrl.HudView.SetSortingOrder (curOrder + 200);
		}

		private void DisableButtons()
		{
			if (fullScreenCloser != null)
			{
				fullScreenCloser.SetEnabled(false);
			}

			view.SetCloseButtonActive(false);
			view.SetUpgradeButtonActive(false);
		}

		private void EnableButtons()
		{
			if (fullScreenCloser != null)
			{
				fullScreenCloser.SetEnabled(true);
			}

			view.SetCloseButtonActive(true);
			view.SetUpgradeButtonActive(canDoUpgrade);
		}

		private static IData Data ()
		{
			return Root.Instance.Session.Data;
		}

		private static ITextManager Text ()
		{
			return Root.Instance.Text;
		}

		public void OnClose()
		{
			starsController.Finish();
			Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
		}

		public void OnUpgrade()
		{
		}

		/// <summary>
		/// Sends a unit-levelled-up UI event, redraws with the new data, and finishes the
		/// "UpgradeUnit" tutorial part when a tutorial exists.
		/// </summary>
		public void OnUnitLevelUp(string id, LevelUpUnitResponse response)
		{
			new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.UnitLeveledUp, id).Send();
			Refresh();

			Tut.Tutorial tut = Root.Instance.UiManager.Tutorial;
			if (tut != null)
			{
				tut.FinishTutorialPart("UpgradeUnit");
			}
		}
	}
}
