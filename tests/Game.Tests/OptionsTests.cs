/*
 * Opens the Options tab of a booted player and works its buttons, checking the values the tab
 * writes through root.DataSaver and the texts it switches. OpenOptions can set the experiment flag
 * that shows the cheat buttons, before the map scene is waited for. The stamina facts check the
 * HUD refill against the global recharge price, and check TimedCurrencyReplenish on its own with a
 * scheduler the test updates by hand.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Options tab (OptionsContent) as the player reaches it from the main frame's buttons.</summary>
	public class OptionsTests
	{
		[Fact]
		public void SoundAndMusicSwitchesTurnTheSavedOptionsOffAndOn()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Options"));
			// A condition that never holds lets Run play out its frames, so the tab is fully built
			// before the switches are tapped.
			GameRun.Run(() => false);
			foreach (var option in new[] { "Sfx", "Music" })
			{
				var key = option == "Sfx" ? App.OptionsDefs.Options.SfxEnabled : App.OptionsDefs.Options.MusicEnabled;
				bool before = root.DataSaver.GetBool(key);
				Assert.True(Player.Host.Tap(Content + option + "/BtnSwitch"));
				// One tap flips the saved option, whatever its starting value, and the second tap
				// below brings it back.
				Assert.True(!before == root.DataSaver.GetBool(key), option);
				Assert.True(Player.Host.Tap(Content + option + "/BtnSwitch"));
				Assert.Equal(before, root.DataSaver.GetBool(key));
			}
		}

		[Fact]
		public void EulaButtonShowsTheLicencePageUntilBack()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Options"));
			GameRun.Run(() => false);
			Assert.True(Player.Host.Tap(Content + "BtnEULA"));
			var web = Player.Host.Find("SceneCanvas/TopPanel/EulaWindow/WebView").GetComponent<UniWebView>();
			// The EULA window loads the licence page packaged with the app.
			Assert.Equal("file:///android_asset/EULA.html", web.url);
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/EulaWindow/BtnBack")));
			// Back destroys the window rather than hiding it.
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/EulaWindow") == null), Player.Host.Where());
		}

		static App.Root OpenOptions(bool cheats = false)
		{
			var root = GameRun.Boot();
			// The server's answer to get_experiments for a tester's account.
			if (cheats) root.Experimentation.Data = new System.Collections.Generic.Dictionary<string, bool> { { App.Experimentation.CheatEnabled, true } };
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Options"));
			GameRun.Run(() => false);
			return root;
		}

		const string Content = "SceneCanvas/MiddlePanel/MainFrame/Content/OptionsContent/";

		[Fact]
		public void LanguageArrowsCycleTheTextsAndKeepTheChosenLocale()
		{
			var root = OpenOptions();
			Assert.True(Player.Host.Tap(Content + "BtnNextLang"));
			// One press of the next-language arrow moves from English to German, and the texts
			// change along with the saved locale.
			Assert.Equal("Stufe", root.Text.GetText("STR_LEVEL"));
			Assert.Equal("German", root.DataSaver.GetString(App.Ui.RCUiConfig.DataKey.Locale));
			Assert.True(Player.Host.Tap(Content + "BtnNextLang"));
			Assert.Equal("Level", root.Text.GetText("STR_LEVEL"));
			// A second press wraps round to English.
			Assert.Equal("English", root.DataSaver.GetString(App.Ui.RCUiConfig.DataKey.Locale)); // the language shown is the one saved
		}

		[Fact]
		public void CheatResetShowsOnlyForCheatEnabledAndAfterConfirmationRestartsAsANewPlayer()
		{
			OpenOptions();
			// Without the cheat flag there is no reset button to tap.
			Assert.False(Player.Host.Tap(Content + "BtnReset"));
			var root = OpenOptions(true);
			string key = root.Session.UserId;
			Assert.True(Player.Host.Tap(Content + "BtnReset"));
			var window = "SceneCanvas/TopPanel/ConfirmationWindow";
			Assert.True(GameRun.Run(() => Player.Host.Find(window) != null));
			Assert.True(Player.Host.Tap(window + "/BtnOK"));
			// The reset boots a fresh player, so the wait is for a new boot to finish under a
			// different user id and reach the Map scene.
			Assert.True(GameRun.Run(() => App.Root.BootFinished && App.Root.instance.Session.UserId != key && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"), Player.Host.Where());
		}

		[Fact]
		public void CheatCashGivesCoinsAndGemsAndUnlockFinishesEveryMission()
		{
			var root = OpenOptions(true);
			var profile = root.Session.User.Profile;
			Assert.True(Player.Host.Tap(Content + "BtnCash"));
			// Cash raises both balances above the new player's starting 500 coins and above 100
			// gems.
			Assert.True(GameRun.Run(() => profile.SoftCurrency > 500 && profile.HardCurrency > 100));
			Assert.True(Player.Host.Tap(Content + "BtnUnlock"));
			Assert.True(GameRun.Run(() => root.Session.Data.Missions.Keys.All(profile.Progress.CompletedMissions.ContainsKey)));
		}

		[Fact]
		public void HudStaminaButtonAsksToRefillAndTheRefillFillsStaminaForGems()
		{
			var root = OpenOptions();
			var user = root.Session.User;
			bool started = false;
			// Starting a mission spends stamina, so the refill has something to fill.
			user.Actions.StartMission("ep01_main01", r => started = true);
			Assert.True(GameRun.Run(() => started));
			int hard = user.HardCurrency;
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Hud/BtnBuyStamina"), Player.Host.Describe());
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/QuestionWindow/btnConfirm")));
			Assert.True(GameRun.Run(() => user.Stamina.Currency.Value == user.Stamina.Currency.MaxValue));
			// The gems taken are exactly the global StaminaRechargeCost.
			Assert.Equal(hard - user.Data.Globals.StaminaRechargeCost.Hard, user.HardCurrency);
		}

		[Fact]
		public void StaminaSpentRightAfterARefillRegeneratesOnePerInterval()
		{
			var scheduler = new App.Scheduler();
			var currency = new App.Usr.Data.TimedCurrency { Value = 3, MaxValue = 5, LastTickTime = 0 };
			var stamina = new App.Usr.Data.TimedCurrencyReplenish(currency, 100, scheduler);
			// Refill fills 3 up to 5, then spending 2 at time 50 leaves 3; by time 151 one full
			// interval of 100 has passed since the spend, so exactly one point returns, making 4.
			stamina.Refill();
			stamina.Deplete(2, 50);
			scheduler.Update(151);
			Assert.Equal(4, currency.Value);
		}

		[Fact]
		public void HudCurrencyButtonsOpenTheShopAtTheirCategory()
		{
			GameRun.Boot("ShopFreeItems"); // a part that cannot start without card_offers holds no scroll
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Hud/BtnBuySC"));
			var panel = "SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/scrollPanel/shopContentPanel/";
			// The shop is opened at the coins category once that category has been built.
			Assert.True(GameRun.Run(() => Player.Host.Find(panel + "CoinsShopCategory") != null));
			var content = Player.Host.Find(panel).GetComponent<UnityEngine.RectTransform>();
			// A content position that is no longer zero means the panel has scrolled to the
			// category.
			Assert.True(GameRun.Run(() => content.anchoredPosition != UnityEngine.Vector2.zero));
		}
	}
}
