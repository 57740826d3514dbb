using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The tutorial as Root joins it: a new user's first boot starts FlowV2 rather than the Map.</summary>
	public class TutorialTests
	{
		[Fact]
		public void NewUsersFirstBootRunsTheShippedTutorialFromItsMissionsUnitSpawnHintToTheFirstMissionsBattleButton()
		{
			GameRun.Server.NewUsersBeforeTutorial = true; // as the Player's --new-user
			try
			{
				var root = GameRun.Boot();
				Assert.True(root.UiManager.Tutorial.FlowV2.CanStartNextTutMission());
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: TutorialNarrator"), Player.Host.Where());
				var session = Object.FindObjectOfType<App.Vis.BattleSession>();
				Assert.Equal("Tutorial", session.CurrentMission.EpisodeId);
				Assert.True(session.IsPaused());
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarrator"));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
				Assert.True(session.IsPaused());
				Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/UnitSlot1/Unit/Unit/BtnUnit_0"));
				Assert.False(session.IsPaused());
				Assert.True(PveMissionTests.Fight(() => Player.Host.Where() == "scene Game | windows: TutorialNarrator"), Player.Host.Where()); // won: the second narrator
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarrator"));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: OnboardingRewardWindow"), Player.Host.Where());
				Assert.True(root.UiManager.Tutorial.FlowV2.IsTutV2Finished());
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/OnboardingRewardWindow/BtnOK"));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: PlayerNameWindow"), Player.Host.Where());
				Assert.True(Player.Host.Type("SceneCanvas/TopPanel/PlayerNameWindow/InputNameField", "Hero_1"));
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/PlayerNameWindow/BtnContinue"));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: TutorialNarrator"), Player.Host.Where());
				Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot1/MissionTemplate(Clone)"));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: VersusWindow"), Player.Host.Where());
				Assert.Equal(root.Session.Data.Missions["ep01_main01"].Cost.Stamina + "x", Player.Host.Find("SceneCanvas/TopPanel/VersusWindow/StaminaText").GetComponent<UnityEngine.UI.Text>().text); // the tapped mission, not the tutorial's
				Assert.True(GameRun.Run(() => Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton.enabled));
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
				Assert.True(GameRun.Run(() => root.UiManager.Tutorial.IsTutorialPartFinished("FirstMission_V2")));
			}
			finally { GameRun.Server.NewUsersBeforeTutorial = false; }
		}

		/// <summary>The game data as a world update that adds the given tutorial flow steps and a Tutorial-episode mission ep00_main02 (a copy of ep01_main01, known to the server too) unless withMission is false.</summary>
		static string TutorialWorld(bool withMission, params object[] steps)
		{
			var db = JObject.Parse(File.ReadAllText(Path.Combine(Player.Host.FindRoot(), "Resources", "Data", "gamedb.txt")));
			if (withMission)
			{
				var mission = (JObject)db["Missions"]["ep01_main01"].DeepClone();
				mission["Id"] = "ep00_main02";
				mission["Episode"] = "Tutorial";
				db["Missions"]["ep00_main02"] = mission;
				GameRun.Server.GameData["Missions"]["ep00_main02"] = mission.DeepClone(); // the server knows the update too
				db["Ai"]["Missions"]["ep00_main02"] = db["Ai"]["Missions"]["ep01_main01"].DeepClone();
				db["Env"]["MissionEnvironments"]["ep00_main02"] = db["Env"]["MissionEnvironments"]["ep01_main01"].DeepClone();
			}
			db["TutorialFlow"] = JArray.FromObject(steps);
			return db.ToString();
		}

		[Fact]
		public void EpisodeIntroPausesTheTutorialBattleUntilContinueClosesIt()
		{
			GameRun.Boot(TutorialWorld(true, new { Id = "Episode2Intro", FlowID = "FlowV2", Trigger = "", Group = 0, Order = 0, Condition1 = "ep00_main02", Enabled = true }));
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/EpisodeIntroWindow/BtnContinue")?.activeInHierarchy == true), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/EpisodeIntroWindow/BtnContinue"));
			var session = Object.FindObjectOfType<App.Vis.BattleSession>();
			Assert.True(session.IsPaused());
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
			Assert.False(session.IsPaused());
		}

		[Fact]
		public void OpeningTheCardsTabPastTheFirstMissionShowsTheChangeUnitNarratorUntilTapped()
		{
			var root = GameRun.Boot(TutorialWorld(false, new { Id = "ChangeUnit", FlowID = "FlowV2", Trigger = "Cards", Group = 0, Order = 0, Condition1 = "ep00_main01", Condition2 = "1", Enabled = true }));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: TutorialNarrator"), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarrator"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			Assert.True(root.UiManager.Tutorial.IsTutorialPartFinished("ChangeUnit"));
		}
		/// <summary>A new player's edit: the given units join the team after Knight and Archer.</summary>
		static System.Action<JObject> AddToTeam(params string[] units)
		{
			return p =>
			{
				foreach (var unit in units)
				{
					((JArray)p["userProfile"]["units"]["all"]).Add(JObject.FromObject(new { typeId = unit, count = 1, level = 1, perks = new object[0] }));
					var team = (JArray)p["userProfile"]["units"]["teams"][0];
					team.Add(JObject.FromObject(new { Slot = team.Count, Id = unit }));
				}
			};
		}

		/// <summary>Boots into the tutorial mission with the given step, the new player's team having the given units after Knight and Archer.</summary>
		static void BootTutorialBattleWithTeam(object step, params string[] units)
		{
			GameRun.Server.EditNewPlayer = AddToTeam(units);
			try { GameRun.Boot(TutorialWorld(true, step)); }
			finally { GameRun.Server.EditNewPlayer = null; }
		}

		[Fact]
		public void EnergyHintPausesTheBattleWhenTheThirdUnitButtonIsReadyUntilItIsTapped()
		{
			BootTutorialBattleWithTeam(new { Id = "EnergyUse_V2", FlowID = "FlowV2", Trigger = "", Group = 0, Order = 0, Condition1 = "ep00_main02", Enabled = true }, "Golem");
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: TutorialNarrator"), Player.Host.Where());
			var session = Object.FindObjectOfType<App.Vis.BattleSession>();
			Assert.True(session.IsPaused());
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/UnitSlot3/Unit(Clone)/Unit/BtnUnit_2"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "), Player.Host.Where());
			Assert.False(session.IsPaused());
		}

		[Fact]
		public void SpellHintPausesTheBattleWhenTheFourthButtonIsReadyUntilItIsTapped()
		{
			BootTutorialBattleWithTeam(new { Id = "SpellUse_V2", FlowID = "FlowV2", Trigger = "", Group = 0, Order = 0, Condition1 = "ep00_main02", Enabled = true }, "Golem", "Lightning1");
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: TutorialNarrator"), Player.Host.Where());
			var session = Object.FindObjectOfType<App.Vis.BattleSession>();
			Assert.True(session.IsPaused());
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/UnitSlot4/Unit(Clone)/Unit/BtnUnit_3"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "), Player.Host.Where());
			Assert.False(session.IsPaused());
		}
	
		[Fact]
		public void ConsumableHintPausesTheBattleAtItsLoadUntilItsHintIsClosed()
		{
			GameRun.Boot(TutorialWorld(true, new { Id = "ConsumableUse_V2", FlowID = "FlowV2", Trigger = "", Group = 0, Order = 0, Condition1 = "ep00_main02", Enabled = true }));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: TutV2Hint"), Player.Host.Where());
			var session = Object.FindObjectOfType<App.Vis.BattleSession>();
			Assert.True(session.IsPaused());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutV2Hint/BtnOK"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "), Player.Host.Where());
			Assert.True(GameRun.Run(() => !session.IsPaused()));
		}
	
		[Fact]
		public void NameChangedInTheProfileOnAnotherTabThanTheMapsStartsNoFirstMissionPart()
		{
			var root = GameRun.Boot(TutorialWorld(false, new { Id = "FirstMission_V2", FlowID = "FlowV2", Trigger = "PlayerNameWindow", Group = 0, Order = 0, Condition1 = "", Enabled = true }));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Options")); // hides the map
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Hud/BtnProfile"));
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/PlayerProfileWindow/BtnChangeName")));
			var names = "SceneCanvas/TopPanel/PlayerNameWindow/";
			Assert.True(GameRun.Run(() => Player.Host.Find(names) != null));
			Assert.True(Player.Host.Type(names + "InputNameField", "Hero_1"));
			Assert.True(Player.Host.Tap(names + "BtnContinue"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: PlayerProfileWindow"), Player.Host.Where());
			Assert.Equal("", root.UiManager.Tutorial.GetActualTutorialStep()); // the part waits for the onboarding's name window
		}
	
		[Fact]
		public void RateAppAsksAfterTheNextMissionsUnlockOnTheMapInsteadOfVersusAndAYesAsksToRate()
		{
			var root = GameRun.Boot(TutorialWorld(false, new { Id = "RateApp", FlowID = "FlowV2", Trigger = "Map", Group = 0, Order = 0, Condition1 = "ep01_main01", Enabled = true }));
			PveMissionTests.StartFirstMission(root);
			Assert.True(PveMissionTests.Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"));
			Assert.True(GameRun.Run(() => { Player.Host.Tap("SceneCanvas/TopPanel/WinChestWindow/btnChest"); Player.Host.Tap("SceneCanvas/TopPanel/WinChestWindow/btnOk"); return Player.Host.Where() == "scene Map | windows: "; }));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: ConfirmationWindow"), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/ConfirmationWindow/BtnOK"));
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/ConfirmationWindow/Text")?.GetComponent<UnityEngine.UI.Text>().text == root.Text.GetText("STR_RATE_GAME_QUESTION")), Player.Host.Describe());
		}

		[Fact]
		public void UpgradeUnitLeadsFromVersusThroughTheUnitsCardToItsUpgradeButton()
		{
			var root = GameRun.Boot(TutorialWorld(false, new { Id = "UpgradeUnit", FlowID = "FlowV2", Trigger = "VersusWindow", Group = 0, Order = 0, Condition1 = "ep00_main01", Condition2 = "Knight", Enabled = true }));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot1/MissionTemplate(Clone)"));
			Assert.True(GameRun.Run(() => Object.FindObjectOfType<App.Ui.VersusWindowView>()?.BattleButton.enabled == true));
			var knight = "SceneCanvas/TopPanel/VersusWindow/PlayerSlots/Slot0/Content/Knight/";
			Assert.True(Player.Host.Find(knight + "Root/TutorialCardGlow(Clone)") != null, Player.Host.Describe());
			Assert.True(Player.Host.Tap(knight + "Root/Btn_Knight"));
			Assert.True(GameRun.Run(() => Player.Host.Tap(knight + "DetailContainer/Bookm1Content/BtnUpgrade_Knight")), Player.Host.Describe());
			Assert.True(GameRun.Run(() => root.UiManager.Tutorial.IsTutorialPartFinished("UpgradeUnit")));
		}

		[Fact]
		public void OpeningTheShopPastTheFirstMissionHighlightsTheFreeOfferCardUntilTapped()
		{
			var root = GameRun.Boot(TutorialWorld(false, new { Id = "ShopFreeItems", FlowID = "FlowV2", Trigger = "Shop", Group = 0, Order = 0, Condition1 = "ep00_main01", Enabled = true }));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			root.Experimentation.Data = new System.Collections.Generic.Dictionary<string, bool> { { "card_offers", true } };
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			var card = "SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/scrollPanel/shopContentPanel/OffersShopCategory/pnlItemsGrid/FreeOfferCard/";
			Assert.True(GameRun.Run(() => Player.Host.Find(card + "TutorialCardGlow(Clone)") != null), Player.Host.Describe());
			Assert.True(Player.Host.Tap(card + "Btn_FreeOfferCard"));
			Assert.True(GameRun.Run(() => root.UiManager.Tutorial.IsTutorialPartFinished("ShopFreeItems")));
		}

		[Fact]
		public void NewUserUnderFlowV3BootsIntoItsOneMissionWhoseEpisodeIntroLeadsToTheFirstUnitButton()
		{
			GameRun.Server.NewUsersBeforeTutorial = true;
			GameRun.Server.Experiments.Add("FlowV3");
			GameRun.Server.EditNewPlayer = AddToTeam("Golem"); // the part prompts three unit buttons
			try
			{
				GameRun.Boot();
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: EpisodeIntroWindow"), Player.Host.Where());
				var session = Object.FindObjectOfType<App.Vis.BattleSession>();
				Assert.Equal("ep00_main00", session.CurrentMission.Id);
				Assert.True(session.IsPaused());
				Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/EpisodeIntroWindow/BtnContinue")));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "), Player.Host.Where());
				Assert.True(session.IsPaused());
				Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/UnitSlot1/Unit/Unit/BtnUnit_0"));
				Assert.False(session.IsPaused());
			}
			finally { GameRun.Server.NewUsersBeforeTutorial = false; GameRun.Server.Experiments.Remove("FlowV3"); GameRun.Server.EditNewPlayer = null; }
		}
	}
}
