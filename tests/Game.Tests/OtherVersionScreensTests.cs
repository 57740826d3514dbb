using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App.Ui;
using Xunit;

namespace Game.Tests
{
	/// <summary>The other-version screens, each opened through its own controller.</summary>
	public class OtherVersionScreensTests
	{
		[Fact]
		public void LeagueWindowShowsTheLeagueItsIconAndTrophyProgressAndClosesOnBack()
		{
			var root = GameRun.Boot();
			var windows = root.UiManager.WindowManager;
			var window = windows.OpenWindow("LeagueWindow", new LeagueWindowController.Params { LeagueName = "Bronze", LeagueNumber = "Arena 2", LeagueIndex = 1, actualTrophies = 1500, neededTrophies = 2000, minLeagueTrophies = 1000 });
			var texts = window.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Select(t => t.text).ToList();
			Assert.Equal(new[] { "Bronze", "Arena 2", "1 500 / 2 000" }, texts);
			Assert.Equal("League_1", window.transform.Find("leagueImage").GetChild(0).name);
			Assert.Equal(0.5f, window.transform.Find("bar/fill").localScale.x);
			window.transform.Find("btnBack").GetComponent<Lib.Ui.Comp.CButton>().onClick.Invoke();
			Assert.False(windows.IsOpen("LeagueWindow"));
		}

		[Fact]
		public void ClanWindowShowsNoClanAndCreatesTheTypedClanThenReopens()
		{
			var root = GameRun.Boot();
			var windows = root.UiManager.WindowManager;
			var view = (ClanView)windows.OpenWindow("ClanWindow").View;
			Assert.Equal("none", view.lblCurrentClan.text);
			view.InputCreateClan.text = "Wolves";
			view.BtnCreateClan.onClick.Invoke();
			Assert.True(GameRun.Run(() => GameRun.Server.Received.Contains("create_clan")));
			Assert.True(GameRun.Run(() => windows.IsOpen("ClanWindow") && windows.GetWindow("ClanWindow").View != view));
		}

		[Fact]
		public void InboxMessageShowsItsTextHidesBackWithoutALinkAndConfirmsOnOk()
		{
			var root = GameRun.Boot();
			var windows = root.UiManager.WindowManager;
			bool confirmed = false;
			var message = new App.Usr.Data.Inbox.DefaultTextMessage { Id = 7, Text = "Welcome back", ButtonLabel = "Thanks" };
			var view = (InboxMsgView)windows.OpenWindow("InboxMessageWindow", new InboxMsgController.MessageParams { Message = message, OnConfirmClick = () => confirmed = true }).View;
			Assert.Equal(new[] { "Welcome back", "Thanks" }, view.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Select(t => t.text));
			Assert.False(view.BtnBack.gameObject.activeSelf);
			view.BtnOK.onClick.Invoke();
			Assert.True(confirmed);
			Assert.False(windows.IsOpen("InboxMessageWindow"));
		}

		[Fact]
		public void ChestDropsWindowListsTheLeaguesChestsAndClosesOnClose()
		{
			var root = GameRun.Boot();
			var windows = root.UiManager.WindowManager;
			var window = windows.OpenWindow("ChestDropsWindow", new ChestDropsWindowController.ChestDropsData { LeagueId = "arena_2", LeagueNumber = "Arena 3" });
			Assert.Equal("Arena 3", window.transform.Find("leagueNumber").GetComponent<TMPro.TextMeshProUGUI>().text);
			var chests = window.transform.Find("chests").GetComponentsInChildren<ChestDropItem>(true);
			Assert.Equal(6, chests.Length);
			Assert.All(chests, c => Assert.Equal("X 10", c.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text));
			window.transform.Find("btnClose").GetComponent<Lib.Ui.Comp.CButton>().onClick.Invoke();
			Assert.False(windows.IsOpen("ChestDropsWindow"));
		}

		[Fact]
		public void StoredLeagueRewardOpensTheTierUpNoticeOnceAndOkClosesIt()
		{
			var root = GameRun.Boot();
			var windows = root.UiManager.WindowManager;
			root.DataSaver.Save(RCUiConfig.DataKey.LastPlayedArenaId, "ep01_arena01");
			root.DataSaver.Save(RCUiConfig.DataKey.LeagueReward, "1");
			new ArenaOpenChecker().PerformOnOpenPrechecks();
			Assert.False(root.DataSaver.HasKey(RCUiConfig.DataKey.LeagueReward));
			var window = windows.GetWindow("LeagueTransitionWindow");
			Assert.NotEqual("", window.transform.Find("subtitle").GetComponent<TMPro.TextMeshProUGUI>().text);
			window.transform.Find("btnOk").GetComponent<Lib.Ui.Comp.CButton>().onClick.Invoke();
			Assert.False(windows.IsOpen("LeagueTransitionWindow"));
		}

		[Fact]
		public void InboxGiftRewardListsItsGemsAndCoinsAndConfirmsOnOk()
		{
			var root = GameRun.Boot();
			var windows = root.UiManager.WindowManager;
			bool confirmed = false;
			var data = new PromoRewardController.PromoRewardData { Reward = new App.Db.Reward { Hard = 5, Soft = 100 }, OwnedUnits = new System.Collections.Generic.List<string>(), OnConfirm = () => confirmed = true };
			var view = (PromoRewardView)windows.OpenWindow("PromoRewardWindow", data).View;
			var cards = view.GetComponentsInChildren<ItemChestCardController>(true);
			Assert.Equal(new[] { ChestCardController.CardType.HC, ChestCardController.CardType.SC }, cards.Select(c => c.Type));
			Assert.Equal(new[] { "5", "100" }, cards.Select(c => c.transform.Find("count").GetComponent<UnityEngine.UI.Text>().text));
			view.BtnOK.onClick.Invoke();
			Assert.True(confirmed);
			Assert.False(windows.IsOpen("PromoRewardWindow"));
		}

		[Fact]
		public void InboxGiftShowsItsEventAndClaimingSendsBuyOfferThenCloses()
		{
			var root = GameRun.Boot();
			var windows = root.UiManager.WindowManager;
			bool claimed = false;
			var offer = new App.Usr.Data.Inbox.ShopOfferMessage { Id = 3, Key = "gift_1", PrefabName = "GiftMessage" };
			var view = (GiftMessageView)windows.OpenWindow("GiftMessageWindow", new GiftMessageController.GiftData { OfferMsg = offer, OnClaim = () => claimed = true }).View;
			Assert.True(GameRun.Run(() => view.transform.Find("content").childCount == 1));
			view.BtnClaim.onClick.Invoke();
			Assert.True(GameRun.Run(() => claimed));
			Assert.Contains("buy_offer", GameRun.Server.Received);
			Assert.False(windows.IsOpen("GiftMessageWindow"));
		}

		[Fact]
		public void TrophyExchangeShowsTrophiesForGemsAndClaimCloses()
		{
			var root = GameRun.Boot();
			var windows = root.UiManager.WindowManager;
			bool claimed = false;
			var view = (TrophyExchangeView)windows.OpenWindow("TrophyExchangeWindow", new TrophyExchangeController.TrophyExchangeParams { Trophies = 150, Gems = 20, OnClaim = () => claimed = true }).View;
			Assert.Equal(new[] { "x150", "x20" }, view.GetComponentsInChildren<UnityEngine.UI.Text>(true).Select(t => t.text));
			Assert.True(GameRun.Run(() => view.transform.Find("content").childCount == 1));
			view.BtnClaim.onClick.Invoke();
			Assert.True(claimed);
			Assert.False(windows.IsOpen("TrophyExchangeWindow"));
		}
	}
}
