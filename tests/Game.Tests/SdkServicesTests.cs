/*
 * Checks the game's services built on the mobile SDKs, watched through the SDK call log, the
 * analytics instance's queued commands and the names of requests the server received. Most tests
 * boot the game, note a count first and then look only at what came after it, so earlier entries
 * are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using Lib.Iap;
using SdkStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The services Root starts on the mobile SDKs: push notifications, support, analytics, gem purchases and rewarded ads.</summary>
	public class SdkServicesTests
	{
		/// <summary>
		/// Calls logged after the first start entries.
		/// </summary>
		static List<string> CallsSince(int start) { return SdkLog.Calls.Skip(start).ToList(); }

		/// <summary>
		/// Finds the data of the last tracked event of this type among the analytics commands, or
		/// null when none was tracked.
		/// </summary>
		static Dictionary<string, object> LastEvent(string type)
		{
			var commands = Infinario.Infinario.GetInstance().Commands;
			return commands.Where(c => "track".Equals(c["name"])).Select(c => (Dictionary<string, object>)c["data"]).LastOrDefault(d => type.Equals(d["type"]));
		}

		[Fact]
		public void PushTokenRegistersWithTheServerAndSupport()
		{
			var root = GameRun.Boot();
			int start = SdkLog.Calls.Count, received = GameRun.Server.Received.Count;
			Assert.False(root.NotificationManager.Registered);

			// Simulates the push SDK handing over a device token.
			OneSignal.ReceiveIds("push-token-1");
			Assert.True(GameRun.Run(() => GameRun.Server.Received.Skip(received).Contains("register_for_notifications")));
			Assert.True(root.NotificationManager.Registered);
			Assert.Contains("Helpshift.registerDeviceToken(push-token-1)", CallsSince(start));
			// The token is static, so it is cleared to keep it out of later tests.
			OneSignal.PushToken = string.Empty;
		}

		[Fact]
		public void PushThatOpenedTheAppIsKeptAndPerformedOnResume()
		{
			var root = GameRun.Boot();
			// This push arrives with the flag true and is not the one tracked; only the next one,
			// with the flag false, is expected to be kept for the resume.
			OneSignal.ReceiveNotification("ignored while playing", new Dictionary<string, object> { { "type", "debug" } }, true);
			OneSignal.ReceiveNotification("Stamina is full", new Dictionary<string, object> { { "type", "reengagement_stamina" } }, false);
			int commandsBefore = Infinario.Infinario.GetInstance().Commands.Count;

			bool resumed = false;
			root.Session.ResumeSequence.OnFinished += () => resumed = true;
			root.Session.ResumeSequence.Boot();
			Assert.True(GameRun.Run(() => resumed));

			// Single also proves the push is performed once, with its type and message copied into
			// the event's properties.
			var open = Infinario.Infinario.GetInstance().Commands.Skip(commandsBefore).Select(c => (Dictionary<string, object>)c["data"]).Single(d => "notification_open".Equals(d["type"]));
			var props = (Dictionary<string, object>)open["properties"];
			Assert.Equal(new[] { "reengagement_stamina", "Stamina is full" }, new[] { props["type"], props["message"] });
		}

		[Fact]
		public void PushThatOpenedTheAppBeforeTheFirstSceneIsPerformedOnceTheMapHasLoaded()
		{
			GameRun.Boot();
			var commands = Infinario.Infinario.GetInstance().Commands;
			System.Func<int> opens = () => commands.Count(c => "track".Equals(c["name"]) && "notification_open".Equals(((Dictionary<string, object>)c["data"])["type"]));
			int before = opens();
			// Boot returns before the Map is active, so the push below arrives before the first
			// scene is ready.
			Assert.NotEqual("Map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

			OneSignal.ReceiveNotification("A free chest awaits", new Dictionary<string, object> { { "type", "reengagement_free_gacha" } }, false);
			// Nothing is tracked on arrival; the open waits for the Map.
			Assert.Equal(before, opens());

			Assert.True(GameRun.Run(() => opens() > before));
			Assert.Equal("Map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			var props = (Dictionary<string, object>)LastEvent("notification_open")["properties"];
			Assert.Equal(new[] { "reengagement_free_gacha", "A free chest awaits" }, new[] { props["type"], props["message"] });
		}

		[Fact]
		public void SupportShowsFaqsUntilMessagesArriveThenTheConversation()
		{
			var root = GameRun.Boot();
			var counts = new List<int>();
			root.SupportController.OnSupportMessageCountUpdated += counts.Add;
			int start = SdkLog.Calls.Count;

			root.SupportController.OpenSupportOption();
			Helpshift.HelpshiftSdk.getInstance().ReceiveMessages(2);
			root.SupportController.RefreshUnreadMessageCount();
			root.SupportController.OpenSupportOption();

			// The counts follow the sequence: opening with no messages reports 0 and shows the
			// FAQs, two arriving messages report 2, and opening again shows the conversation and
			// reports 0.
			Assert.Equal(new[] { 0, 2, 0 }, counts);
			var calls = CallsSince(start);
			Assert.True(calls.IndexOf("Helpshift.showFAQs()") < calls.IndexOf("Helpshift.showConversation()"));
			Assert.Contains("Helpshift.setUserIdentifier(" + root.Session.UserId + ")", SdkLog.Calls);
		}

		[Fact]
		public void SessionStartPauseAndEndReachAnalyticsWithTheUsersFields()
		{
			var root = GameRun.Boot();
			var start = LastEvent("session_start");
			var ids = (Dictionary<string, object>)start["customer_ids"];
			var props = (Dictionary<string, object>)start["properties"];
			Assert.Equal(root.Session.UserId, ids["registered"]);
			Assert.Equal(root.Session.User.Profile.HardCurrency, props["gems_balance"]);
			Assert.Equal(root.Session.User.Level, props["user_level"]);
			Assert.InRange((long)props["time_in_game"], 0, 60); // since the session's start

			int calls = SdkLog.Calls.Count;
			// Pausing marks the session status and quitting tracks session_end; both are sent as
			// engine messages, as the platform would send them.
			root.gameObject.SendMessage("OnApplicationPause", true);
			root.gameObject.SendMessage("OnApplicationQuit");
			Assert.Contains("Infinario.SessionStatus(True)", CallsSince(calls));
			Assert.Contains("Infinario.Track(session_end)", CallsSince(calls));
		}

		[Fact]
		public void GemsPurchaseEndsUnpaidAndGrantsNothing()
		{
			var root = GameRun.Boot();
			var iap = root.IapController.IapManager;
			int gems = root.Session.User.Profile.HardCurrency;
			var bought = new List<string>();
			var errors = new List<int>();
			iap.OnBuy += (platform, productId, data, signature) => bought.Add(productId);
			iap.OnBuyError += (code, message) => errors.Add(code);

			int sent = GameRun.Server.Received.Count;
			iap.Buy("android_2", root.Session.UserId);
			// The run's result is not asserted; the error list below shows whether the failure
			// arrived.
			GameRun.Run(() => errors.Count > 0);

			Assert.Empty(bought);
			// Billing is unavailable here, so the buy fails with that code, no purchase request
			// goes out and the gem balance is unchanged.
			Assert.Equal(new[] { AndroidBilling.BillingUnavailable }, errors);
			Assert.DoesNotContain("purchase", GameRun.Server.Received.GetRange(sent, GameRun.Server.Received.Count - sent));
			Assert.Equal(gems, root.Session.User.Profile.HardCurrency);
		}

		[Fact]
		public void PendingPurchaseIsReportedUntilConsumed()
		{
			var root = GameRun.Boot();
			var iap = root.IapController.IapManager;
			List<IAPProductPurchase> pending = null;
			iap.OnGetPendingPurchases += (platform, purchases) => pending = purchases;
			// Records a paid but unconsumed purchase before asking.
			AndroidBilling.Pay("gems_160");

			// Reported at once, with no frames run, since the assertion follows immediately.
			iap.GetPendingPurchases();
			Assert.Equal("gems_160", AndroidIAPManager.getProductId(Assert.Single(pending)));

			iap.ConsumePurchase(pending[0].purchaseData);
			iap.GetPendingPurchases();
			Assert.Empty(pending);
		}

		[Fact]
		public void StoreProductsAndPurchaseAreReadFromTheStoreMessages()
		{
			// Resets engine state, then uses a fresh editor manager that is not tied to a booted
			// Root.
			Engine.Reset();
			var iap = new EditorIAPManager();
			List<IAPProduct> products = null;
			string bought = null;
			iap.OnGetItems += items => products = items;
			iap.OnBuy += (platform, productId, data, signature) => bought = platform + ":" + productId;

			iap.GetItems(new List<string> { "android_2" });
			iap.Buy("android_2", "user-1");

			var product = products.Single(p => p.productId == "android_2");
			// Title, localized price, currency code and the micro price string, as the store's
			// messages give them.
			Assert.Equal(new[] { "80 Gems", "€2.99", "EUR", "873575" },
				new[] { product.title, product.localizedPrice, product.priceCurrencyCode, product.priceInMicropennies });
			// The purchase is reported with the platform name ahead of the product id.
			Assert.Equal("android:android_2", bought);
		}

		[Fact]
		public void RewardedAdPaysOnceWhenAnAdIsLoadedAndAFailedShowPaysNothing()
		{
			var root = GameRun.Boot();
			// The ads experiment is switched on; readiness still waits for the rewarded placement
			// to be loaded.
			root.Experimentation.Data = new Dictionary<string, bool> { { "unity_ads", true } };
			Assert.False(root.AdController.IsReady());
			UnityEngine.Advertisements.Advertisement.Loaded.Add("rewardedVideo");
			Assert.True(root.AdController.IsReady());
			int rewards = 0;
			root.AdController.Show(() => rewards++);
			root.AdController.Show(() => rewards++);
			// Two shows yield one reward: the first is watched and pays, the second fails and
			// tracks ad_failed without paying.
			Assert.Equal(1, rewards);
			Assert.NotNull(LastEvent("ad_watched"));
			Assert.NotNull(LastEvent("ad_failed"));
		}
	}
}
