using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The tutorial as Root joins it, from the shipped flow and data: a new user's first boot starts its missions rather than the Map; the map and menu parts start from their events.</summary>
	public class TutorialTests
	{
		/// <summary>The battle's i-th unit button (the first is the prefab, the others its clones).</summary>
		static string UnitButton(int i)
		{
			return "SceneCanvas/BottomPanel/UiSceneGame/UnitPanel/UnitSlot" + (i + 1) + (i == 0 ? "/Unit" : "/Unit(Clone)") + "/Unit/BtnUnit_" + i;
		}

		static App.Vis.BattleSession Battle { get { return Object.FindObjectOfType<App.Vis.BattleSession>(); } }

		/// <summary>The log from now on, to check that the parts run with no exception.</summary>
		static System.IO.StringWriter Log()
		{
			var log = new System.IO.StringWriter();
			Debug.Output = log;
			return log;
		}

		/// <summary>Runs frames until the battle of the mission is paused with the given windows open (a part's prompt).</summary>
		static void PausedIn(string mission, string windows)
		{
			Assert.True(GameRun.Run(() => Battle != null && Battle.CurrentMission.Id == mission && Battle.IsPaused() && Player.Host.Where() == "scene Game | windows: " + windows), Player.Host.Describe());
		}

		/// <summary>Taps the prompted unit button: the battle goes on.</summary>
		static void TapPrompted(int button)
		{
			int frames = 0;
			GameRun.Run(() => ++frames > 30); // as a user taps, a moment later
			Assert.True(Player.Host.Tap(UnitButton(button)));
			Assert.True(GameRun.Run(() => !Battle.IsPaused() && Player.Host.Where() == "scene Game | windows: "), Player.Host.Where());
		}

		/// <summary>Uses the unit button, the one its part leaves usable, until the part prompts it (it turned ready again): the battle pauses with the narrator.</summary>
		static void UsedUntilPrompted(string mission, int button)
		{
			Assert.True(GameRun.Run(() => Battle != null && Battle.CurrentMission.Id == mission && Player.Host.Where() == "scene Game | windows: "), Player.Host.Where());
			int frames = 0;
			Assert.True(GameRun.Run(() =>
			{
				if (++frames % 100 == 0) Player.Host.Tap(UnitButton(button));
				return Battle.IsPaused() && Player.Host.Where() == "scene Game | windows: TutorialNarrator";
			}), Player.Host.Describe());
		}

		/// <summary>Taps every unit button the battle has every 50 frames until the condition holds; false after 6000 frames.</summary>
		static bool Fight(System.Func<bool> until)
		{
			for (int i = 0; i < 120; i++)
			{
				for (int button = 0; button < 4; button++) Player.Host.Tap(UnitButton(button));
				int frames = 0;
				if (GameRun.Run(() => until() || ++frames > 50) && until()) return true;
			}
			return false;
		}

		/// <summary>Fights to the win chest and leaves it: the next tutorial mission loads.</summary>
		static void WinChestToNext()
		{
			Assert.True(Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"), Player.Host.Where());
			Assert.True(PveMissionTests.OpenWinChestAndLeave(() => Player.Host.Where().StartsWith("scene Loading")));
		}

		[Fact]
		public void NewUserPlaysTheFiveTutorialMissionsEachWithItsBattleHintThenTheOnboardingRewardDownloadsThePendingBundle()
		{
			GameRun.Server.NewUsersBeforeTutorial = true; // as the Player's --new-user
			try
			{
				var root = GameRun.Boot();
				var log = Log();
				PausedIn("ep00_main01", "TutorialNarrator"); // UnitSpawn_V2: the welcome, then the first unit button
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarrator"));
				PausedIn("ep00_main01", "");
				TapPrompted(0);
				Assert.True(Fight(() => Player.Host.Where() == "scene Game | windows: TutorialNarrator"), Player.Host.Where()); // won: the second narrator
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarrator"));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"), Player.Host.Where());
				Assert.True(PveMissionTests.OpenWinChestAndLeave(() => Player.Host.Where().StartsWith("scene Loading")));

				PausedIn("ep00_main02", "TutorialNarrator"); // UnitSpawnPractice_V2: the welcome, then the first unit button once an enemy comes
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarrator"));
				Assert.True(GameRun.Run(() => !Battle.IsPaused()));
				PausedIn("ep00_main02", "TutorialNarrator");
				TapPrompted(0);
				WinChestToNext();

				PausedIn("ep00_main03", ""); // UnitSpawn2_V2: the second unit button, then the first when it turns ready
				TapPrompted(1);
				Assert.True(Fight(() => Battle.IsPaused() && Player.Host.Where() == "scene Game | windows: TutorialNarrator"), Player.Host.Where());
				TapPrompted(0);
				WinChestToNext(); // its reward, Golem, joins the team

				UsedUntilPrompted("ep00_main04", 2); // EnergyUse_V2: the third unit button, the one left usable, once ready again
				TapPrompted(2);
				WinChestToNext(); // its reward, Lightning1, joins the team

				UsedUntilPrompted("ep00_main05", 3); // SpellUse_V2: the fourth unit button, the one left usable, once ready again
				TapPrompted(3);
				Assert.True(Fight(() => Player.Host.Where() == "scene Game | windows: OnboardingRewardWindow"), Player.Host.Where());
				Assert.True(root.UiManager.Tutorial.FlowV2.IsTutV2Finished());
				Assert.Single(root.Res.ABundles.GetAssetBundlesForUpdate(new App.Res.Ab.DownloadGroupResolver(root.Session, root.Res.ABundles)));

				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/OnboardingRewardWindow/BtnOK"));
				Assert.True(GameRun.Run(() => Player.Host.Where().StartsWith("scene DownloadAssetsScene")), Player.Host.Where());
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: PlayerNameWindow"), Player.Host.Where());
				Assert.Empty(root.Res.ABundles.GetAssetBundlesForUpdate());
				Assert.True(Player.Host.Type("SceneCanvas/TopPanel/PlayerNameWindow/InputNameField", "Hero_1"));
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/PlayerNameWindow/BtnContinue"));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: TutorialNarrator"), Player.Host.Where()); // FirstMission_V2
				Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot1/MissionTemplate(Clone)"));
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: VersusWindow"), Player.Host.Where());
				Assert.Equal(root.Session.Data.Missions["ep01_main01"].Cost.Stamina + "x", Player.Host.Find("SceneCanvas/TopPanel/VersusWindow/StaminaText").GetComponent<UnityEngine.UI.Text>().text); // the tapped mission, not the tutorial's
				Assert.True(GameRun.Run(() => Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton.enabled));
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
				Assert.True(GameRun.Run(() => root.UiManager.Tutorial.IsTutorialPartFinished("FirstMission_V2")));
				PausedIn("ep01_main01", "TutV2Hint"); // ConsumableUse_V2 at the first map mission's load
				Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutV2Hint/BtnOK"));
				Assert.True(GameRun.Run(() => !Battle.IsPaused() && Player.Host.Where() == "scene Game | windows: "), Player.Host.Where());
				Assert.DoesNotContain("Exception", log.ToString());
			}
			finally { GameRun.Server.NewUsersBeforeTutorial = false; }
		}

		[Fact]
		public void NewUserUnderFlowV3PlaysItsOneMissionPromptedButtonByButtonThenTheWinChestDownloadsThePendingBundle()
		{
			GameRun.Server.NewUsersBeforeTutorial = true;
			GameRun.Server.Experiments.Add(App.Experimentation.TutFlowV3);
			try
			{
				var root = GameRun.Boot();
				var log = Log();
				PausedIn("ep00_main00", "EpisodeIntroWindow"); // TutOneMission: the episode's intro, then Angela, Grandpa and the Peasant as each turns ready
				Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/EpisodeIntroWindow/BtnContinue")));
				for (int button = 0; button < 3; button++)
				{
					var glow = UnitButton(button) + "/TutorialBattleCardGlow(Clone)";
					Assert.True(GameRun.Run(() => Battle.IsPaused() && Player.Host.Find(glow)?.activeInHierarchy == true), button + Player.Host.Describe());
					TapPrompted(button);
				}
				Assert.True(Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"), Player.Host.Describe());
				Assert.Single(root.Res.ABundles.GetAssetBundlesForUpdate(new App.Res.Ab.DownloadGroupResolver(root.Session, root.Res.ABundles)));
				Assert.True(PveMissionTests.OpenWinChestAndLeave(() => Player.Host.Where().StartsWith("scene DownloadAssetsScene")), Player.Host.Where());
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: PlayerNameWindow"), Player.Host.Where());
				Assert.Empty(root.Res.ABundles.GetAssetBundlesForUpdate());
				Assert.DoesNotContain("Exception", log.ToString());
			}
			finally { GameRun.Server.NewUsersBeforeTutorial = false; GameRun.Server.Experiments.Remove(App.Experimentation.TutFlowV3); }
		}

		[Fact]
		public void BundlesDownloadedTwoAtATimeAreReportedOnlyOnceTheyHaveArrived()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => Player.Host.Where().StartsWith("scene Map")), Player.Host.Where());
			var bundles = root.Res.ABundles;
			Assert.True(bundles.CleanBundleCache());
			var pending = bundles.GetAssetBundlesForUpdate();
			Assert.NotEmpty(pending);
			System.Collections.Generic.List<string> updated = null;
			root.StartCoroutine(bundles.DownloadAllAssetBundles(list => updated = list, null, progress => { }, 2));
			Assert.True(GameRun.Run(() => updated != null));
			Assert.Equal(pending, updated);
		}

		/// <summary>Boots a player past the tutorial who has won the given map missions, with the given tutorial parts not yet finished on the device.</summary>
		static App.Root BootPast(string[] missions, params string[] parts)
		{
			GameRun.Server.EditNewPlayer = p =>
			{
				foreach (var mission in missions) ((Newtonsoft.Json.Linq.JArray)p["userProfile"]["progress"]["records"]).Add(new Newtonsoft.Json.Linq.JObject { ["missionId"] = mission });
			};
			try { return GameRun.Boot(parts); }
			finally { GameRun.Server.EditNewPlayer = null; }
		}

		[Fact]
		public void PastTheFirstEpisodeTheMapLeadsToTheArenasFightAndTheSecondEpisodesMissionOpensWithItsIntro()
		{
			var root = BootPast(new[] { "ep01_main01", "ep01_main02", "ep01_main03" }, "ArenaUnlocked", "Episode2Intro");
			var log = Log();
			var arena = "Map/Episodes/Episode1/Slot16_Arena";
			Assert.True(GameRun.Run(() => Player.Host.Find(arena + "/TutorialMapPogGlow(Clone)")?.activeInHierarchy == true), Player.Host.Describe()); // ArenaUnlocked at the map's load
			Assert.DoesNotContain("object Map/Episodes/Episode1/Slot1/", Player.Host.Describe()); // the part turns the other missions' colliders off
			Player.Host.Tap("Map/Episodes/Episode1/Slot1/MissionTemplate(Clone)");
			int frames = 0;
			GameRun.Run(() => ++frames > 60);
			Assert.Equal("scene Map | windows: ", Player.Host.Where());
			Assert.True(Player.Host.Tap(arena));
			var fight = "SceneCanvas/TopPanel/ArenaWindow/1QuestPanel/FightBtn1Q";
			Assert.True(GameRun.Run(() => Player.Host.Find(fight + "/TutorialArenaFightGlow(Clone)") != null), Player.Host.Describe());
			Assert.True(Player.Host.Tap(fight));
			Assert.True(GameRun.Run(() => root.UiManager.Tutorial.IsTutorialPartFinished("ArenaUnlocked") && Player.Host.Where().Contains("VersusWindow")), Player.Host.Where());
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BtnBack")));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: ArenaWindow" && Player.Host.Tap("SceneCanvas/TopPanel/ArenaWindow/btnClose")), Player.Host.Where());
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			Assert.True(Player.Host.Tap("Map/Episodes/Episode2/Slot1/MissionTemplate(Clone)"));
			Assert.True(GameRun.Run(() => Object.FindObjectOfType<App.Ui.VersusWindowView>()?.BattleButton.enabled == true), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
			PausedIn("ep02_main01", "EpisodeIntroWindow"); // Episode2Intro at its load
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/EpisodeIntroWindow/BtnContinue")));
			Assert.True(GameRun.Run(() => !Battle.IsPaused() && Player.Host.Where() == "scene Game | windows: "), Player.Host.Where());
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void PastTheFirstMissionVersusLeadsToTheUnitsUpgradeTheNextWinAsksToRateAndTheBossMissionsVersusTellsOfRarity()
		{
			var root = BootPast(new[] { "ep01_main01" }, "UpgradeUnit", "RateApp", "HeroRarityInfo");
			var log = Log();
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot2/MissionTemplate(Clone)"));
			Assert.True(GameRun.Run(() => Object.FindObjectOfType<App.Ui.VersusWindowView>()?.BattleButton.enabled == true));
			var knight = "SceneCanvas/TopPanel/VersusWindow/PlayerSlots/Slot0/Content/Knight/"; // UpgradeUnit once the pre-battle animation has ended
			Assert.True(Player.Host.Find(knight + "Root/TutorialCardGlow(Clone)") != null, Player.Host.Describe());
			Assert.True(Player.Host.Tap(knight + "Root/Btn_Knight"));
			Assert.True(GameRun.Run(() => Player.Host.Tap(knight + "DetailContainer/Bookm1Content/BtnUpgrade_Knight")), Player.Host.Describe());
			Assert.True(GameRun.Run(() => root.UiManager.Tutorial.IsTutorialPartFinished("UpgradeUnit") && Player.Host.Where().EndsWith("NewHeroLevelUpWindow")), Player.Host.Where());
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/NewHeroLevelUpWindow/StatHPAddonValueTxt").activeSelf));
			Player.Host.Touch(); // ends the level-up window's animations, the next touch closes it
			Player.Host.Touch();
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: VersusWindow" && Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton")), Player.Host.Where());
			Assert.True(Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"), Player.Host.Where());
			Assert.True(PveMissionTests.OpenWinChestAndLeave(() => Player.Host.Where().EndsWith("NewSummonerLevelUpWindow")), Player.Host.Where()); // its XP levels the summoner up
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/NewSummonerLevelUpWindow/StatHPAddonValueTxt").activeSelf));
			Player.Host.Touch();
			Player.Host.Touch();
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: ConfirmationWindow"), Player.Host.Where()); // RateApp once the next mission's unlock has ended
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/ConfirmationWindow/BtnOK"));
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/ConfirmationWindow/Text")?.GetComponent<UnityEngine.UI.Text>().text == root.Text.GetText("STR_RATE_GAME_QUESTION")), Player.Host.Describe());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/ConfirmationWindow/BtnOK"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot3/MissionTemplate(Clone)"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: VersusWindow, TutorialNarratorDown"), Player.Host.Where()); // HeroRarityInfo
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarratorDown"));
			Assert.True(GameRun.Run(() => root.UiManager.Tutorial.IsTutorialPartFinished("HeroRarityInfo") && Player.Host.Where() == "scene Map | windows: VersusWindow"), Player.Host.Where());
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void TheBossMissionsBattleAsksToSwipeTillItsBossComesIntoViewThenToPinchTillTheWidestZoom()
		{
			var root = BootPast(new[] { "ep01_main01", "ep01_main02" }, "Swipe", "Zoom");
			var log = Log();
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot3/MissionTemplate(Clone)"));
			Assert.True(GameRun.Run(() => Object.FindObjectOfType<App.Ui.VersusWindowView>()?.BattleButton.enabled == true), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
			PausedIn("ep01_main03", "TutorialNarrator"); // Swipe at its load: the camera starts on the player's side, the boss OrcBoss3 out of view
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarrator"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
			Assert.False(root.UiManager.Tutorial.IsTutorialPartFinished("Swipe"));
			Assert.True(Player.Host.Swipe("left"));
			Assert.True(root.UiManager.Tutorial.IsTutorialPartFinished("Swipe"));
			PausedIn("ep01_main03", "TutorialNarrator"); // Zoom, once the swipe's end has passed
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarrator"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
			Assert.True(Player.Host.Pinch("in"));
			Assert.True(root.UiManager.Tutorial.IsTutorialPartFinished("Zoom") && !Battle.IsPaused());
			Assert.DoesNotContain("Exception", log.ToString());
		}

		/// <summary>Wins the map's first mission, in this session (a part waiting for it counts as passed if it is won before the boot), and leaves the next mission's Versus for the Map.</summary>
		static void WinTheFirstMission(App.Root root)
		{
			PveMissionTests.StartFirstMission(root);
			Assert.True(PveMissionTests.Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"), Player.Host.Where());
			Assert.True(PveMissionTests.OpenWinChestAndLeave(() => Player.Host.Where() == "scene Map | windows: VersusWindow"), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BtnBack"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
		}

		[Fact]
		public void PastTheFirstMissionUnderCardOffersTheShopLeadsThroughTheFreeOfferChestCoinsAndGems()
		{
			GameRun.Server.Experiments.Add(App.Experimentation.CardOffers); // the shop's free offer card shows only then
			try
			{
				var root = GameRun.Boot("ShopFreeItems");
				var log = Log();
				WinTheFirstMission(root);
				Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
				var shop = "SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/scrollPanel/shopContentPanel/";
				foreach (var free in new[] { "OffersShopCategory/pnlItemsGrid/FreeOfferCard/Btn_FreeOfferCard", "ChestShopCategory/pnlItemsGrid/FreeChestBronze/FreeChestBronze", "CoinsShopCategory/pnlItemsGrid/free_coins/free_coins", "GemsShopCategory/pnlItemsGrid/wth_android_free/Btn_wth_android_free" })
				{
					var item = shop + free.Substring(0, free.LastIndexOf('/'));
					Assert.True(GameRun.Run(() => Player.Host.Find(item + "/TutorialCardGlow(Clone)")?.activeInHierarchy == true), item); // each highlight once the last item is claimed
					Assert.True(Player.Host.Tap(shop + free));
					if (free.EndsWith("FreeChestBronze")) Assert.True(GameRun.Run(() => Player.Host.Where().EndsWith("WinChestWindow")) && ShopTests.RevealChestOntoTheMap(), Player.Host.Where());
				}
				Assert.True(GameRun.Run(() => root.Session.User.TimedLocks.Count == 3), Player.Host.Describe()); // FreeChest, FreeSCBundle and FreeHCBundle
				Assert.True(root.UiManager.Tutorial.IsTutorialPartFinished("ShopFreeItems"));
				Assert.Equal(1, root.Session.User.Offers.CardOfferPurchases[0]);
				Assert.DoesNotContain("Exception", log.ToString());
			}
			finally { GameRun.Server.Experiments.Remove(App.Experimentation.CardOffers); }
		}

		[Fact]
		public void PastTheFirstMissionWithoutCardOffersTheShopStartsNoPartAndWithAThirdCardTheCardsTabShowsTheChangeUnitNarratorUntilTapped()
		{
			var root = GameRun.Boot("ShopFreeItems", "ChangeUnit");
			var log = Log();
			WinTheFirstMission(root);
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop")); // the silver chest's new cards
			var shop = "SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/scrollPanel/shopContentPanel/";
			Assert.True(GameRun.Run(() => Player.Host.Find(shop + "ChestShopCategory") != null));
			Assert.Equal("", root.UiManager.Tutorial.GetActualTutorialStep()); // ShopFreeItems needs card_offers: its first highlight, the free offer card, shows only then
			Assert.True(GameRun.Run(() => Player.Host.Tap(shop + "ChestShopCategory/pnlItemsGrid/ChestSilver/ShopItem_ChestSilver")));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/ShopBuyConfirmWindow/btnBuy"));
			Assert.True(GameRun.Run(() => Player.Host.Where().EndsWith("WinChestWindow")));
			Assert.True(ShopTests.RevealChestOntoTheMap(), Player.Host.Where());
			Assert.True(root.Session.User.Cards.Count > 2);
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: TutorialNarrator"), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/TutorialNarrator"));
			Assert.True(GameRun.Run(() => root.UiManager.Tutorial.IsTutorialPartFinished("ChangeUnit") && Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void NameChangedInTheProfileOnAnotherTabThanTheMapsStartsNoFirstMissionPart()
		{
			var root = GameRun.Boot("FirstMission_V2");
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Options")); // hides the map
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Hud/BtnProfile"));
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/PlayerProfileWindow/BtnChangeName")));
			var nameWindow = "SceneCanvas/TopPanel/PlayerNameWindow/";
			Assert.True(GameRun.Run(() => Player.Host.Find(nameWindow) != null));
			Assert.True(Player.Host.Type(nameWindow + "InputNameField", "Hero_1"));
			Assert.True(Player.Host.Tap(nameWindow + "BtnContinue"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: PlayerProfileWindow"), Player.Host.Where());
			Assert.Equal("", root.UiManager.Tutorial.GetActualTutorialStep()); // the part waits for the onboarding's name window
		}
	}
}
