using System.Linq;
using Lib.Ui;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Cards tab (CardsContent) as the player reaches it from the main frame's buttons.</summary>
	public class CardsTests
	{
		const string Content = "SceneCanvas/MiddlePanel/MainFrame/Content/CardsContent/";

		static void Drag(string card, string target)
		{
			var go = Player.Host.Find(Content + card);
			var data = new PointerEventData(EventSystem.current) { pointerDrag = go, delta = new UnityEngine.Vector2(0, 1) };
			ExecuteEvents.Execute(go, data, ExecuteEvents.beginDragHandler);
			ExecuteEvents.Execute(Player.Host.Find(Content + target), data, ExecuteEvents.dropHandler);
			ExecuteEvents.Execute(go, data, ExecuteEvents.endDragHandler);
		}

		/// <summary>Opens the Cards tab, then (a few frames later, as a user would) the Knight's detail, and taps its upgrade button.</summary>
		static void TapKnightUpgradeInItsDetail()
		{
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			int frames = 0;
			GameRun.Run(() => ++frames > 2);
			Assert.True(Player.Host.Tap(Content + "Slots/Slot0/Content/Knight/Root/Btn_Knight"));
			Assert.True(GameRun.Run(() => Player.Host.Tap(Content + "Slots/Slot0/Content/Knight/DetailContainer/Bookm1Content/BtnUpgrade_Knight")));
		}

		[Fact]
		public void TeamBuildingDragsACardOutOfTheTeamAndSavesItOnTheNextTabPressForGood()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			Drag("Slots/Slot1/Content/Archer", "Scroll/Viewport");
			System.Func<string> team = () => string.Join(",", root.Session.User.GetTeam(0).FindAll(c => c != null).ConvertAll(c => c.Id));
			GameRun.Run(() => false);
			// The drop took the drag's copy: the card itself is in the list, and the copy is gone.
			Assert.NotNull(Player.Host.Find(Content + "Scroll/Viewport/Content/Archer"));
			Assert.Null(Player.Host.Find("SceneCanvas/Archer(Clone)"));
			Assert.Equal("Knight,Archer", team());
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			Assert.True(GameRun.Run(() => team() == "Knight"), team());
			// The server got the change too: the free chest's reply, which brings the teams, keeps it.
			OpenChest("FreeChestBronze/FreeChestBronze");
			Assert.Equal("Knight", team());
		}

		[Fact]
		public void AClassFilterHidesItsCardsAndTheClassBookmarkSortsTheInventoryByClass()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			var log = new System.IO.StringWriter();
			UnityEngine.Debug.Output = log;
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			Assert.True(Player.Host.Tap(Content + "Filters/filter_Fighter"));
			Assert.False(Player.Host.Find(Content + "Scroll/Viewport/Content/Peasant1").activeSelf);
			Assert.True(Player.Host.Find(Content + "Scroll/Viewport/Content/Golem").activeSelf);
			Assert.True(Player.Host.Tap(Content + "Filters/filter_Fighter"));
			Assert.True(Player.Host.Find(Content + "Scroll/Viewport/Content/Peasant1").activeSelf);
			Assert.True(Player.Host.Tap(Content + "Sorts/sort_class"));
			var classes = Player.Host.Find(Content + "Scroll/Viewport/Content").GetComponentsInChildren<App.Ui.CardController>(true).Select(c => c.Definition.UnitType).ToList();
			Assert.Equal(classes.OrderBy(c => System.Array.IndexOf(App.Vis.PrototypeDefs.ClassesList(), c)), classes);
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void LevelUpWithoutEnoughCoinsOffersTheCoinsShop()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			root.Session.User.Profile.SoftCurrency = 0;
			TapKnightUpgradeInItsDetail();
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/NotEnoughResourcesWindow/btnConfirm")));
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/scrollPanel/shopContentPanel/CoinsShopCategory") != null));
			Assert.Equal(1, root.Session.User.Cards["Knight"].Level);
		}

		/// <summary>Opens the Shop tab and taps a chest (and its confirmation, if given) until its cards show.</summary>
		static void OpenChest(string chest, string confirm = null)
		{
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/scrollPanel/shopContentPanel/ChestShopCategory/pnlItemsGrid/" + chest)));
			if (confirm != null) Assert.True(Player.Host.Tap(confirm));
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/WinChestWindow/rewardIcons/UnitChestCard(Clone)") != null));
		}

		[Fact]
		public void LevelUpWithEnoughCoinsShowsTheLevelUpWindowAndRaisesTheCardForGood()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			var log = new System.IO.StringWriter();
			UnityEngine.Debug.Output = log;
			TapKnightUpgradeInItsDetail();
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/NewHeroLevelUpWindow") != null));
			Assert.True(GameRun.Run(() => root.Session.User.Cards["Knight"].Level == 2));
			// The visual's fade swaps in the new level's visual, then the stats' gains are revealed.
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/NewHeroLevelUpWindow/StatHPAddonValueTxt").activeSelf));
			Assert.DoesNotContain("Exception", log.ToString());
			// A touch anywhere ends the window's animations, the next one closes it.
			Player.Host.Touch();
			Assert.NotNull(Player.Host.Find("SceneCanvas/TopPanel/NewHeroLevelUpWindow"));
			Player.Host.Touch();
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/NewHeroLevelUpWindow") == null));
			// The server got the level-up too: the free chest's reply, which brings the cards and coins, keeps it.
			OpenChest("FreeChestBronze/FreeChestBronze");
			var knight = root.Session.User.Cards["Knight"];
			Assert.Equal(2, knight.Level);
			Assert.Equal(3, knight.Count);
			Assert.Equal(480, root.Session.User.Profile.SoftCurrency);
		}

		[Fact]
		public void ACardAChestBringsShowsOwnedAndTheCopiesItBringsCountOnTheCardsTabAtOnce()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			int frames = 0;
			GameRun.Run(() => ++frames > 2);
			OpenChest("ChestSilver/ShopItem_ChestSilver", "SceneCanvas/TopPanel/ShopBuyConfirmWindow/btnBuy");
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			Assert.True(Player.Host.Find(Content + "Scroll/Viewport/Content/Golem").GetComponent<App.Ui.CardController>().Owned);
			// Archer's copy fills its count: the team's card shows the user's card and offers its upgrade.
			var archer = Player.Host.Find(Content + "Slots/Slot1/Content/Archer").GetComponent<App.Ui.CardController>();
			Assert.Same(root.Session.User.Cards["Archer"], archer.Info);
			Assert.True(archer.Detail.View.UpgradeBtn.Enabled);
		}
	}
}
