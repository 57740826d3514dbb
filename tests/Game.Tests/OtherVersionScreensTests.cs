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

		[Fact]
		public void InboxMessageArrivingOnResumePopsUpOverTheMapAndOkDeletesIt()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			var inbox = GameRun.Server.PlayerOf(root.Session.UserId).Profile["inbox"];
			inbox["messages"] = Newtonsoft.Json.Linq.JObject.Parse("{'4': {inboxId: 4, type: 3, payload: {text: 'Hello'}, actionsTaken: 0}}");
			root.gameObject.SendMessage("OnApplicationPause", false);
			var windows = root.UiManager.WindowManager;
			Assert.True(GameRun.Run(() => windows.IsOpen("InboxMessageWindow")));
			((InboxMsgView)windows.GetWindow("InboxMessageWindow").View).BtnOK.onClick.Invoke();
			Assert.True(GameRun.Run(() => !inbox["messages"].HasValues));
			Assert.Equal(4, root.DataSaver.GetInt(RCUiConfig.DataKey.SeenInboxMsg));
		}

		[Fact]
		public void InboxSpecialDealShowsItsCoinPriceBuysTheOfferAndIsSeen()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			var windows = root.UiManager.WindowManager;
			var deal = new App.Usr.Data.Inbox.ShopOfferMessage { Id = 8, Key = "deal_1", Name = "deal", PrefabName = "SpecialDeal", PriceSoft = 50, LastsUntil = -1, ShowPopup = "Once" };
			root.Session.User.Inbox.Messages.Add(deal.Id, deal);
			root.InboxController.CheckInbox();
			var view = (ShopSpecialDealView)windows.GetWindow("ShopSpecialDealWindow").View;
			Assert.True(GameRun.Run(() => view.transform.Find("content").childCount == 1));
			Assert.Equal("50", view.transform.Find("inGamePrice/lblPrice").GetComponent<TMPro.TextMeshProUGUI>().text);
			view.BtnBuy.onClick.Invoke();
			Assert.True(GameRun.Run(() => !windows.IsOpen("ShopSpecialDealWindow")));
			Assert.Contains("buy_offer", GameRun.Server.Received);
			Assert.Equal(8, root.DataSaver.GetInt(RCUiConfig.DataKey.SeenInboxMsg));
		}

		[Fact]
		public void InboxStoreDealEndsUnpaidAndATestPaidOneIsGranted()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			var windows = root.UiManager.WindowManager;
			var deal = new App.Usr.Data.Inbox.ShopOfferMessage { Id = 9, Key = "deal_2", Name = "deal", LocalizedName = "deal", PrefabName = "SpecialDeal", LastsUntil = -1, ShowPopup = "Once",
				StoreIds = new System.Collections.Generic.Dictionary<string, string> { { "android", "deal_pack" } } };
			root.Session.User.Inbox.Messages.Add(deal.Id, deal);
			root.InboxController.CheckInbox();
			var view = (ShopSpecialDealView)windows.GetWindow("ShopSpecialDealWindow").View;
			Assert.True(GameRun.Run(() => view.BtnBuy.interactable));
			Assert.Equal("€0.99", view.transform.Find("lblLocalizedPrice").GetComponent<TMPro.TextMeshProUGUI>().text);
			int sent = GameRun.Server.Received.Count, calls = SdkStandIn.SdkLog.Calls.Count;
			view.BtnBuy.onClick.Invoke();
			Assert.True(windows.IsOpen("ShopSpecialDealWindow") && view.BtnBuy.interactable);
			AndroidBilling.PayNextBuy = true;
			view.BtnBuy.onClick.Invoke();
			Assert.True(GameRun.Run(() => !windows.IsOpen("ShopSpecialDealWindow") && windows.IsOpen("MessageWindow")));
			Assert.Single(GameRun.Server.Received.Skip(sent), t => t == "purchase");
			Assert.Single(SdkStandIn.SdkLog.Calls.Skip(calls), c => c.StartsWith("AndroidBilling.consumePurchase("));
		}

		[Fact]
		public void LeaderboardWindowListsThePlayersLeagueAndTheirRowOpensTheirDetails()
		{
			var root = GameRun.Boot();
			var windows = root.UiManager.WindowManager;
			var window = windows.OpenWindow("LeaderboardWindow", new LeaderboardWindowController.ArenaContentControllerParams());
			Assert.True(GameRun.Run(() => window.GetComponentsInChildren<LeaderboardItem>().Any(r => r.Id == root.Session.User.Id)));
			var row = window.GetComponentsInChildren<LeaderboardItem>().First(r => r.Id == root.Session.User.Id);
			row.transform.Find("btn").GetComponent<Lib.Ui.Comp.CButton>().onClick.Invoke();
			Assert.True(GameRun.Run(() => windows.IsOpen("UserDetailsWindow")));
			Assert.Equal(root.Session.User.Id, ((UserDetailsWindowView)windows.GetWindow("UserDetailsWindow").View).PlayerNameTxt.text);
		}

		[Fact]
		public void ChestSlotsShowTheirChestsAndAnUnlockingChestOpensWhenItsTimeIsUp()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => root.UiManager.CurrentScene() == "Map"));
			long now = TimeUtils.UnixTimeNowMilliseconds();
			root.Session.User.ChestSlots.Add(new App.Usr.Data.ChestSlot { SlotId = 0, ChestId = "wood_chest" });
			root.Session.User.ChestSlots.Add(new App.Usr.Data.ChestSlot { SlotId = 1, ChestId = "wood_chest", ChestStatus = App.Usr.Data.ChestSlot.Status.Unlocking, UnlockingFrom = now, AvailableFrom = now + 300 });
			var frame = root.UiManager.GetController<Lib.Ui.MainFrameController>();
			frame.OpenContent("CRArenaContent");
			var slots = frame.MiddleContent<CRArenaContentController>().GetComponentsInChildren<ChestSlotController>();
			Assert.Equal(CRArenaDefs.ChestSlotState.LockedForGems, slots[0].Data.State);
			Assert.Equal(root.Text.GetText("STR_PVP") + " 1", slots[0].transform.Find("state").GetComponent<TMPro.TextMeshProUGUI>().text);
			Assert.True(GameRun.Run(() => { Thread.Sleep(1); return slots[1].Data.State == CRArenaDefs.ChestSlotState.Open; }));
			Assert.Equal(CRArenaDefs.ChestSlotState.Locked, slots[0].Data.State);
		}

		[Fact]
		public void ArenaTitleNamesAndNumbersTheFirstArenasLeague()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => root.UiManager.CurrentScene() == "Map"));
			root.Session.User.LeagueIndexes["arena"] = 2;
			var frame = root.UiManager.GetController<Lib.Ui.MainFrameController>();
			frame.OpenContent("CRArenaContent");
			var content = frame.MiddleContent<CRArenaContentController>().transform;
			Assert.Equal(root.Text.GetText("STR_LEAGUE_1"), content.Find("leagueName").GetComponent<TMPro.TextMeshProUGUI>().text);
			Assert.Equal(root.Text.GetText("STR_ARENA_UNIVERSAL_NAME") + " 1", content.Find("leagueNumber").GetComponent<TMPro.TextMeshProUGUI>().text);
		}

		[Fact]
		public void SyncPvpFromTheLeaderboardWaitsOnThePvpServerAndACancelClosesItAndTheSocket()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => root.UiManager.CurrentScene() == "Map"));
			var windows = root.UiManager.WindowManager;
			root.Experimentation.Data = new System.Collections.Generic.Dictionary<string, bool> { { "sync_pvp", true } };
			var leaderboard = windows.OpenWindow("LeaderboardWindow", new LeaderboardWindowController.ArenaContentControllerParams());
			try
			{
				leaderboard.transform.Find("btnSyncPvp").GetComponent<Lib.Ui.Comp.CButton>().onClick.Invoke();
				Assert.True(GameRun.Run(() => windows.IsOpen("SyncPvpMatchmakerWindow")));
				var window = windows.GetWindow("SyncPvpMatchmakerWindow");
				var status = window.transform.Find("lblStatus").GetComponent<UnityEngine.UI.Text>();
				Assert.True(GameRun.Run(() => { Thread.Sleep(1); return status.text == "Waiting for opponent.."; }), status.text);
				((SyncPvpMatchmakerView)window.View).BtnCancel.onClick.Invoke();
				Assert.True(GameRun.Run(() => { Thread.Sleep(1); return !windows.IsOpen("SyncPvpMatchmakerWindow"); }));
				Assert.Contains("cancel_sync_pvp_mission", GameRun.Server.Received);
				Assert.True(GameRun.Run(() => { Thread.Sleep(1); return !root.Session.PvpServerConnection.IsConnected(); }));
			}
			finally
			{
				root.Session.PvpServerConnection.Disconnect();
			}
		}
	}
}
