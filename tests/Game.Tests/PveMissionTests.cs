using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>A PvE mission played from the map: Versus, StartMission, the Game scene where BattleSession runs BattleVisual over BattleLogic.</summary>
	public class PveMissionTests
	{
		/// <summary>Boots, taps the first mission and Versus' Battle button, and runs frames till the battle is on; returns the stamina before the start.</summary>
		internal static int StartFirstMission(App.Root root)
		{
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot1/MissionTemplate(Clone)"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			// The Battle button waits for the pre-battle animation's end event.
			Assert.True(GameRun.Run(() => Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton.enabled));
			int stamina = root.Session.User.Stamina.Currency.Value;
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
			return stamina;
		}

		/// <summary>Taps both unit buttons every 20 frames until the condition holds; false after 12000 frames.</summary>
		internal static bool Fight(System.Func<bool> until)
		{
			for (int i = 0; i < 600; i++)
			{
				Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/UnitPanel/UnitSlot1/Unit/Unit/BtnUnit_0");
				Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/UnitPanel/UnitSlot2/Unit(Clone)/Unit/BtnUnit_1");
				int frames = 0;
				if (GameRun.Run(() => until() || ++frames > 20) && until()) return true;
			}
			return false;
		}

		/// <summary>Opens the win chest, shows its rewards and taps OK (which skips the rewards' bumps) until the condition holds.</summary>
		internal static bool OpenWinChestAndLeave(System.Func<bool> until)
		{
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/WinChestWindow/btnChest")); // opens the chest
			int frames = 0;
			GameRun.Run(() => ++frames > 30);
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/WinChestWindow/btnChest")); // shows the rewards
			return GameRun.Run(() =>
			{
				Player.Host.Tap("SceneCanvas/TopPanel/WinChestWindow/btnOk");
				return until();
			});
		}

		[Fact]
		public void BattleFromVersusPaysStaminaLoadsTheBattleAndAUnitButtonTapSpawnsItsUnit()
		{
			var root = GameRun.Boot();
			int stamina = StartFirstMission(root);
			Assert.Equal(stamina - root.Session.Data.Missions["ep01_main01"].Cost.Stamina, root.Session.User.Stamina.Currency.Value);
			Assert.NotNull(Object.FindObjectOfType<App.Vis.BattleSession>().BattleVisual);
			// The energy bar's text counts its full segments (ten to the maximum energy); a spawn spends its cost.
			var log = new System.IO.StringWriter();
			Debug.Output = log;
			var energy = Player.Host.Find("SceneCanvas/BottomPanel/UiSceneGame/EnergyBar/energyValue").GetComponent<UnityEngine.UI.Text>();
			Assert.True(GameRun.Run(() => energy.text == "10"));
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/UnitPanel/UnitSlot2/Unit(Clone)/Unit/BtnUnit_1"));
			Assert.True(GameRun.Run(() => energy.text == "9"));
			Assert.True(GameRun.Run(() => Object.FindObjectsOfType<App.Vis.Visual>().Any(v => v.name == "Archer")));
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void AWonMissionIsFinishedOnTheServerItsChestRevealedAndBackOnTheMapTheUnlockAnimationOpensTheNextMission()
		{
			var root = GameRun.Boot();
			StartFirstMission(root);
			int soft = root.Session.User.SoftCurrency;
			Assert.True(Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"));
			Assert.False(Player.Host.Find("SceneCanvas/BottomPanel/UiSceneGame/UnitPanel").activeInHierarchy); // the battle's end hides the unit buttons
			Assert.True(root.Session.User.IsMissionFinished("ep01_main01"));
			Assert.Equal(soft + 20, root.Session.User.SoftCurrency);
			var log = new System.IO.StringWriter();
			Debug.Output = log;
			Assert.True(OpenWinChestAndLeave(() => Player.Host.Where() == "scene Map | windows: "));
			// The map's unlock animation runs from the finished mission to the next and opens Versus with it.
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			Assert.Equal("ep01_main02", (root.PersistentData.GetData(App.Ui.RCUiConfig.DataKey.SelectedMission) as App.Db.Mission).Id);
			Assert.False(root.DataSaver.HasKey("LastFinishedMission"));
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void WinningTheMapsLastMissionUnlocksNoneOfTheArcadesTemplates()
		{
			var root = GameRun.Boot();
			StartFirstMission(root);
			var log = new System.IO.StringWriter();
			for (int m = 1; m <= 3; m++) // the map's missions ep01_main01..03, each next one opened by the unlock animation
			{
				Assert.True(Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"));
				Debug.Output = log;
				Assert.True(GameRun.Run(() =>
				{
					Player.Host.Tap("SceneCanvas/TopPanel/WinChestWindow/btnChest");
					Player.Host.Tap("SceneCanvas/TopPanel/WinChestWindow/btnOk");
					if (Player.Host.Where().Contains("LevelUpWindow")) Player.Host.Touch();
					return Player.Host.Where() == "scene Map | windows: " + (m < 3 ? "VersusWindow" : "");
				}));
				if (m == 3) break;
				Assert.True(GameRun.Run(() => Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton.enabled));
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
			}
			int frames = 0;
			GameRun.Run(() => ++frames > 600);
			Assert.Equal("scene Map | windows: ", Player.Host.Where());
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void ALostMissionShowsTheLoseWindowWhoseContinueGoesBackToTheMap()
		{
			var root = GameRun.Boot();
			StartFirstMission(root);
			var log = new System.IO.StringWriter();
			Debug.Output = log;
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: LoseWindow"));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/LoseWindow/BtnContinue"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			Assert.DoesNotContain("Exception", log.ToString()); // the battle (its end-time meteor storm's effects) and a campaign loss going on to the map, opening no PvP arena window
			Assert.False(root.Session.User.IsMissionFinished("ep01_main01"));
		}

		[Fact]
		public void ARetryWithoutStaminaRefillsItOnOneConfirmAndThenOpensVersus()
		{
			GameRun.Server.EditNewPlayer = p => p["userProfile"]["property"]["stamina"] = GameRun.Server.GameData["Missions"]["ep01_main01"]["Stamina"];
			App.Root root;
			try { root = GameRun.Boot(); }
			finally { GameRun.Server.EditNewPlayer = null; }
			StartFirstMission(root);
			var user = root.Session.User;
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: LoseWindow"));
			int hard = user.HardCurrency;
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/LoseWindow/BtnRetry"));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/QuestionWindow/btnConfirm"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			Assert.Equal(hard - user.Data.Globals.StaminaRechargeCost.Hard, user.HardCurrency);
			Assert.Equal(user.Stamina.Currency.MaxValue, user.Stamina.Currency.Value);
		}

		[Fact]
		public void UnderCheatsTheTimeSliderSetsTheTimeScaleTillTheBattleIsLeft()
		{
			var root = GameRun.Boot();
			root.Experimentation.Data = new System.Collections.Generic.Dictionary<string, bool> { { App.Experimentation.CheatEnabled, true } };
			StartFirstMission(root);
			Assert.True(Player.Host.Set("SceneCanvas/BottomPanel/UiSceneGame/TimeSlider", 0.5f));
			Assert.Equal(0.5f, Time.timeScale);
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/BtnPause"));
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/PvpPauseMenuWindow/BtnHome")));
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map"));
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void AWinThatLevelsTheSummonerUpShowsTheLevelUpWindowWhoseTapsGoOnToTheMap()
		{
			var root = GameRun.Boot();
			GameRun.Server.PlayerOf(root.Session.UserId).Profile["info"]["xp"] = 45; // the mission's 25 XP pass the 50 of level 1
			var user = root.Session.User;
			int soft = user.SoftCurrency, hard = user.HardCurrency, stamina = StartFirstMission(root) - root.Session.Data.Missions["ep01_main01"].Cost.Stamina;
			var log = new System.IO.StringWriter();
			Debug.Output = log;
			Assert.True(Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"));
			Assert.Equal(2, user.Level);
			Assert.True(OpenWinChestAndLeave(() => Player.Host.Where().Contains("NewSummonerLevelUpWindow")));
			// the player gets what the window shows: the new level's coins, gems and stamina
			var shown = Object.FindObjectOfType<App.Ui.SummonerLevelUpView>();
			Assert.Equal(new[] { soft + 20 + int.Parse(shown.ResCoinsTxt.text), hard + int.Parse(shown.ResGemsTxt.text), stamina + int.Parse(shown.ResStaminaTxt.text) }, new[] { user.SoftCurrency, user.HardCurrency, user.Stamina.Currency.Value });
			// A tap anywhere ends the window's animation, the next one leaves for the map.
			Player.Host.Touch();
			Player.Host.Touch();
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			Assert.DoesNotContain("Exception", log.ToString());
		}
	}
}
