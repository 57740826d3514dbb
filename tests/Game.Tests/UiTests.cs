/*
 * Tests drive the game UI end to end. Each test boots the game through GameRun and runs the loop
 * until the Map scene has loaded, then acts on scenes, windows and the main frame and checks what
 * results. BootToMap gives every test that same starting point. Some tests also read the messages
 * the test server received, or change the server's new player before the boot.
 */
using App.Ui;
using Lib.Ui;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The UI as Root joins it (UiFactory.CreateUiManagerInstance, Init(RCUiConfig.Create(res))): scenes, windows, the main frame.</summary>
	public class UiTests
	{
		static App.Root BootToMap()
		{
			var root = GameRun.Boot();
			string loaded = null;
			// The listener keeps writing to loaded for the rest of the run, so a later scene load
			// would overwrite the value.
			root.UiManager.EventDispatcher.Register(e => { if (e.Type == Lib.Ui.Evt.Types.UiSceneLoaded) loaded = e.Param; });
			// The boot loads it once its bundles are in (loading it sooner would cut the boot's download short).
			Assert.True(GameRun.Run(() => loaded == "Map"), "the Map scene did not load");
			return root;
		}

		[Fact]
		public void LoadingTheMapSceneRunsItsSceneStateAndFiresUiSceneLoaded()
		{
			var root = BootToMap();
			Assert.Equal("Map", root.UiManager.CurrentScene());
			Assert.NotNull(root.UiManager.GetController("UiSceneMap"));
			var frame = root.UiManager.GetController<MainFrameController>();
			Assert.Equal("PveContent", frame.MiddleContent<MainFrameMiddleController>().Name);
			Assert.NotNull(frame.Hud<MainFrameHudController>());
		}

		[Fact]
		public void GameSceneLoadsThroughTheLoadingSceneAndDropsTheMainFrame()
		{
			var root = BootToMap();
			var loaded = new System.Collections.Generic.List<string>();
			root.UiManager.EventDispatcher.Register(e => { if (e.Type == Lib.Ui.Evt.Types.UiSceneLoaded) loaded.Add(e.Param); });
			root.UiManager.LoadScene("Game", null, false);
			// Scene loads finish only as the loop runs. On failure, the message lists the scenes
			// that did load.
			Assert.True(GameRun.Run(() => loaded.Contains("Game")), string.Join(",", loaded));
			// The listener was registered after the boot, so Map is not in the list. The Game load
			// must pass through Loading first, in exactly this order.
			Assert.Equal(new[] { "Loading", "Game" }, loaded);
			Assert.Null(root.UiManager.GetController("MainFrame"));
		}

		[Fact]
		public void MessageBoxShowsItsTextAndRunsItsCallbackAndCloses()
		{
			var root = BootToMap();
			bool confirmed = false;
			UiMessageBox.OpenMessage("title", "hello there", () => confirmed = true);
			var window = root.UiManager.WindowManager.GetWindow("MessageWindow");
			Assert.Contains(window.GetComponentsInChildren<UnityEngine.UI.Text>(true), t => t.text == "hello there");
			((MessageView)window.View).BtnOK.onClick.Invoke();
			// The OK button runs the callback synchronously and then closes the window.
			Assert.True(confirmed);
			Assert.False(root.UiManager.WindowManager.IsOpen("MessageWindow"));
		}

		[Fact]
		public void StaminaRefillQuestionSendsTheRefillWhenPayableElseOpensNotEnoughResources()
		{
			var root = BootToMap();
			var windows = root.UiManager.WindowManager;
			// The same window manager is reused across both passes. A cost of 1 is expected to be
			// payable, while 1000000 is expected to open NotEnoughResourcesWindow instead.
			foreach (int hard in new[] { 1, 1000000 })
			{
				bool confirmed = false;
				var param = new QuestionController.QuestionParams { ID = QuestionDefs.QuestionID.Q_REFILL_STAMINA, LblQuestion = "refill?", CostParam = new App.Db.Cost { Hard = hard }, OnConfirm = () => confirmed = true };
				var window = windows.OpenWindow("QuestionWindow", param);
				Assert.Contains(window.GetComponentsInChildren<UnityEngine.UI.Text>(true), t => t.text == "refill?");
				window.GetComponentsInChildren<Lib.Ui.Comp.CButton>(true).First(b => b.name == "btnConfirm").onClick.Invoke();
				Assert.False(confirmed); // the caller's confirm runs from the refill's answer
				Assert.Equal(hard != 1, windows.IsOpen("NotEnoughResourcesWindow"));
				// On the payable pass, the caller's confirm runs only once the loop has delivered
				// the server's answer to the refill.
				if (hard == 1) Assert.True(GameRun.Run(() => confirmed));
			}
			// This checks the server's received messages after both passes, so one refill_stamina
			// message is enough.
			Assert.True(GameRun.Server.Received.Contains("refill_stamina"));
		}

		[Fact]
		public void MainFrameButtonsOpenTheirContents()
		{
			var root = BootToMap();
			var frame = root.UiManager.GetController<MainFrameController>();
			foreach (var id in new[] { "Cards", "Shop", "Options", "Profile", "Battle" })
			{
				frame.SetButtonActive(id);
				// Every id maps to id plus "Content" (for example "Shop" gives "ShopContent"),
				// except Battle, which maps to PveContent.
				Assert.Equal(id == "Battle" ? "PveContent" : id + "Content", frame.MiddleContent<MainFrameMiddleController>().Name);
			}
		}

		[Fact]
		public void LockedTabShowsTheMissionRequiredMessage()
		{
			var root = BootToMap();
			var frame = root.UiManager.GetController<MainFrameController>();
			// The expected message is built from the same text keys and mission name, and the
			// middle content must stay on PveContent.
			frame.SetButtonActive(RCMainFrameHandler.BTN_CLANS);
			var window = root.UiManager.WindowManager.GetWindow("MessageWindow");
			string mission = TextUtils.GetMissionName(root.Session.User.Data.Missions["ep01_main03"]);
			string message = root.Text.GetText("STR_BUILDING_LOCKED_MISSION", "mission", mission, "building", root.Text.GetText("STR_CLAN"));
			Assert.Contains(window.GetComponentsInChildren<UnityEngine.UI.Text>(true), t => t.text == message);
			Assert.Contains(mission, message);
			Assert.Equal("PveContent", frame.MiddleContent<MainFrameMiddleController>().Name);
		}

		[Fact]
		public void WithoutStaminaTheTimerReadsShortUnitsAndBattleAsksToRefillForItsCost()
		{
			// The new player starts with zero stamina. The finally block clears the edit so it
			// never leaks into later boots.
			GameRun.Server.EditNewPlayer = p => p["userProfile"]["property"]["stamina"] = 0;
			App.Root root;
			try { root = BootToMap(); }
			finally { GameRun.Server.EditNewPlayer = null; }
			var log = new System.IO.StringWriter();
			// Log output is captured here so the last assertion can check that nothing logged an
			// Exception.
			UnityEngine.Debug.Output = log;
			// The test waits until the host reports the Map scene with no windows open.
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			// The countdown reads as minutes and seconds, such as "12m 5s".
			Assert.Matches(@"^\d+m \d+s$", Player.Host.Find("SceneCanvas/MiddlePanel/MainFrame/Hud/lblStaminaCountdown").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot1/MissionTemplate(Clone)"));
			// The test waits until the versus window exists and its battle button is enabled
			// before tapping it.
			Assert.True(GameRun.Run(() => UnityEngine.Object.FindObjectOfType<VersusWindowView>() != null && UnityEngine.Object.FindObjectOfType<VersusWindowView>().BattleButton.enabled));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
			// The cost comes from the game's own stamina utility, so the expected question text
			// matches what the game shows.
			string cost = root.Session.User.Data.Utils.GetStaminaCost(root.Session.User).Hard.ToString();
			Assert.Equal(root.Text.GetText("STR_NOT_ENOUGH_STAMINA", "value", cost), Player.Host.Find("SceneCanvas/TopPanel/QuestionWindow/lblQuestion").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Contains(cost, Player.Host.Find("SceneCanvas/TopPanel/QuestionWindow/lblQuestion").GetComponent<UnityEngine.UI.Text>().text);
			Assert.DoesNotContain("Exception", log.ToString());
		}
	}
}
