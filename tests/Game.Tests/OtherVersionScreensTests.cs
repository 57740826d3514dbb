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
	}
}
