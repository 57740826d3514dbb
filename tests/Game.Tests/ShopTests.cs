/*
 * Drives the Shop tab on the Map: its categories and subscription panel, coin and chest purchases
 * with gems, the free chest's one-time use, gem packs and the subscription through billing, and
 * daily card offers. Every checked balance follows from one boot's start, which is 500 coins and
 * 100 gems as the asserts imply. Purchases are confirmed both in the profile and in the server's
 * received request names, counted from a mark taken before the tap.
 */
using Xunit;

namespace Game.Tests
{
	/// <summary>The Shop tab (ShopContent) as the player reaches it from the main frame's buttons.</summary>
	public class ShopTests
	{
		/// <summary>
		/// Path prefix of the scrolling content that holds every shop category.
		/// </summary>
		const string Panel = "SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/scrollPanel/shopContentPanel/";

		/// <summary>Taps the chest until each card has turned over, then OK, until the reveal has closed onto the map.</summary>
		internal static bool RevealChestOntoTheMap()
		{
			// Each frame taps the chest and OK alike without checking the taps' results, and the
			// run ends once the Map scene shows with no window open.
			return GameRun.Run(() =>
			{
				Player.Host.Tap("SceneCanvas/TopPanel/WinChestWindow/btnChest");
				Player.Host.Tap("SceneCanvas/TopPanel/WinChestWindow/btnOk");
				return Player.Host.Where() == "scene Map | windows: ";
			});
		}

		[Fact]
		public void ShopTabShowsTheChestCoinsAndGemsCategories()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			var log = new System.IO.StringWriter();
			UnityEngine.Debug.Output = log;
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			Assert.True(GameRun.Run(() => Player.Host.Find(Panel + "GemsShopCategory") != null));
			Assert.NotNull(Player.Host.Find(Panel + "ChestShopCategory"));
			Assert.NotNull(Player.Host.Find(Panel + "CoinsShopCategory"));
			// The monthly subscription is priced once the store's items load, and stays hidden without its experiment.
			var subscription = "SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/Subscription/pnlSubscription/pnlSubscriptionContent/";
			// Retried until the price text is filled.
			Assert.True(GameRun.Run(() => Player.Host.Find(subscription + "BtnBuySubscription/lblSubscriptionPrice").GetComponent<UnityEngine.UI.Text>().text != ""));
			Assert.False(Player.Host.Find(subscription + "BtnBuySubscription").activeInHierarchy);
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void CoinsAreBoughtWithGemsAfterTheQuestionIsConfirmed()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			var item = Panel + "CoinsShopCategory/pnlItemsGrid/coins_small/ShopItem_coins_small";
			// Retried each frame until the item exists and takes the tap.
			Assert.True(GameRun.Run(() => Player.Host.Tap(item)));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/QuestionWindow/btnConfirm"));
			var profile = root.Session.User.Profile;
			// 100 coins for 10 gems: coins go from 500 to 600 and gems from 100 to 90.
			Assert.True(GameRun.Run(() => profile.SoftCurrency == 600), profile.SoftCurrency.ToString());
			Assert.Equal(90, profile.HardCurrency);
		}

		[Fact]
		public void TheFreeChestShowsItsCardsOnceAndIsThenLocked()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			var chest = Panel + "ChestShopCategory/pnlItemsGrid/FreeChestBronze/FreeChestBronze";
			// The mark of received requests, plus a frame counter for the later wait.
			int sent = GameRun.Server.Received.Count, frames = 0;
			Assert.True(GameRun.Run(() => Player.Host.Tap(chest)));
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/WinChestWindow/rewardIcons/UnitChestCard(Clone)") != null));
			// The free bronze chest leaves five Knight cards and two Archer cards.
			Assert.Equal(5, root.Session.User.Cards["Knight"].Count);
			Assert.Equal(2, root.Session.User.Cards["Archer"].Count);
			// The chest opens, each tap shows a card; OK comes once they have turned over and closes the reveal over the shop.
			Assert.True(ShopTests.RevealChestOntoTheMap());
			Assert.True(Player.Host.Tap(chest));
			// Runs a fixed 31 frames, giving the second tap time to send anything.
			GameRun.Run(() => ++frames > 30);
			// Exactly one chest request since the mark, so the tap on the locked chest sent none.
			Assert.Single(GameRun.Server.Received.GetRange(sent, GameRun.Server.Received.Count - sent).FindAll(t => t == "buy_shop_chest"));
		}

		[Fact]
		public void APaidChestIsBoughtWithGemsAfterItsConfirmationAndItsNewCardIsRevealed()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			Assert.True(GameRun.Run(() => Player.Host.Tap(Panel + "ChestShopCategory/pnlItemsGrid/ChestSilver/ShopItem_ChestSilver")));
			// The confirm window describes the silver chest as four cards before any gems are
			// spent.
			Assert.Equal("4 cards", Player.Host.Find("SceneCanvas/TopPanel/ShopBuyConfirmWindow/lblDescription").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/ShopBuyConfirmWindow/btnBuy"));
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/WinChestWindow/rewardIcons/UnitChestCard(Clone)") != null));
			// The silver chest costs 30 gems, taking the balance from 100 to 70, and the confirm
			// window is gone.
			Assert.Equal(70, root.Session.User.Profile.HardCurrency);
			Assert.Null(Player.Host.Find("SceneCanvas/TopPanel/ShopBuyConfirmWindow"));
			// It holds a card the player did not have: each tap shows a card, the new one drops in, then OK closes the reveal.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<App.Ui.UnitChestCardController>(), c => c.IsNewCard);
			// Output is captured from here, so the log holds only the reveal's messages.
			var log = new System.IO.StringWriter();
			UnityEngine.Debug.Output = log;
			Assert.True(ShopTests.RevealChestOntoTheMap());
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void AGemPackEndsUnpaidAndAPaidOneIsGrantedWhenTheShopOpensAgain()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			int sent = GameRun.Server.Received.Count, frames = 0;
			// The gem pack button is retried until it is tappable; billing here leaves it unpaid,
			// so no purchase request follows within 31 frames.
			Assert.True(GameRun.Run(() => Player.Host.Tap(Panel + "GemsShopCategory/pnlItemsGrid/gems_80/Btn_gems_80")));
			GameRun.Run(() => ++frames > 30);
			Assert.DoesNotContain("purchase", GameRun.Server.Received.GetRange(sent, GameRun.Server.Received.Count - sent));
			// The pack is paid outside the game; switching to Cards and back to Shop lets the shop
			// pick up the pending purchase.
			AndroidBilling.Pay("gems_80");
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			var profile = root.Session.User.Profile;
			// The 80-gem pack lifts gems from 100 to 180, a message window opens, and the server
			// gets exactly one purchase request.
			Assert.True(GameRun.Run(() => profile.HardCurrency == 180), profile.HardCurrency.ToString());
			Assert.True(GameRun.Run(() => root.UiManager.WindowManager.IsOpen("MessageWindow")));
			Assert.Single(GameRun.Server.Received.GetRange(sent, GameRun.Server.Received.Count - sent).FindAll(t => t == "purchase"));
		}

		[Fact]
		public void TheMonthlySubscriptionEndsUnpaidAndOncePaidGivesADailyClaim()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			// Enables the daily supplies experiment so the subscription panel can be used.
			root.Experimentation.Data = new System.Collections.Generic.Dictionary<string, bool> { { App.Experimentation.DailySupplies, true } };
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			var subscription = "SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/Subscription/pnlSubscription/pnlSubscriptionContent/";
			int sent = GameRun.Server.Received.Count, frames = 0;
			Assert.True(GameRun.Run(() => Player.Host.Tap(subscription + "BtnBuySubscription")));
			GameRun.Run(() => ++frames > 30);
			Assert.DoesNotContain("purchase", GameRun.Server.Received.GetRange(sent, GameRun.Server.Received.Count - sent));
			// As with the gem pack, the paid monthly product is picked up when the shop is opened
			// again.
			AndroidBilling.Pay("gems_monthly");
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			var profile = root.Session.User.Profile;
			Assert.True(GameRun.Run(() => Player.Host.Tap(subscription + "BtnCollectSubscription")));
			// The daily claim takes gems from 100 to 160 and leaves a timed lock marking the
			// pickup as taken.
			Assert.True(GameRun.Run(() => profile.HardCurrency == 160), profile.HardCurrency.ToString());
			Assert.NotNull(root.Session.User.TimedLocks.Find(l => l.EffectType == "monthlyPickedUp"));
		}

		[Fact]
		public void DailyCardOffersGiveTheFirstSlotFreeAndRaiseAPaidSlotsPrice()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			// Enables the card offers experiment, which adds the offers category.
			root.Experimentation.Data = new System.Collections.Generic.Dictionary<string, bool> { { App.Experimentation.CardOffers, true } };
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			Assert.True(GameRun.Run(() => Player.Host.Tap(Panel + "OffersShopCategory/pnlItemsGrid/FreeOfferCard/Btn_FreeOfferCard")));
			// The first slot is free and raises the Archer cards to two.
			Assert.True(GameRun.Run(() => root.Session.User.Cards["Archer"].Count == 2));
			Assert.True(Player.Host.Tap(Panel + "OffersShopCategory/pnlItemsGrid/Golem/Btn_Golem"));
			var cost = Player.Host.Find("SceneCanvas/TopPanel/ShopOfferConfirmWindow/lblCost").GetComponent<UnityEngine.UI.Text>();
			Assert.Equal("50", cost.text);
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/ShopOfferConfirmWindow/BtnBuy"));
			// The Golem slot costs 50 coins, taking coins from 500 to 450; after the buy, its
			// price in the same label doubles to 100.
			Assert.True(GameRun.Run(() => cost.text == "100"), cost.text);
			Assert.Equal(1, root.Session.User.Cards["Golem"].Count);
			Assert.Equal(450, root.Session.User.Profile.SoftCurrency);
		}
	}
}
