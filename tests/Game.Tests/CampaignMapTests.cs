/*
 * Drives the booted game through the Battle tab's campaign map, one xunit fact per behaviour. Each
 * fact starts from GameRun.Boot, then polls GameRun.Run until the scene and open-window summary
 * from Player.Host.Where match, and acts only by tapping hierarchy paths through Player.Host. Some
 * facts send UnityEngine.Debug.Output to a StringWriter so the log can be searched for "Exception"
 * or the quit line. One fact drives App.Vis.TouchManager on its own by setting the touches array
 * that UnityEngine.Input returns, and restores it to empty in a finally block so later tests see
 * no stale fingers.
 */
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Battle tab: a tap on a mission node of its campaign map opens the Versus window (with the team's power), as the map's handler routes it; its quest feed and free-chest notification (PveContent); the map scene's quit button.</summary>
	public class CampaignMapTests
	{
		[Fact]
		public void TapOnAnUnlockedMissionOpensVersusWithItsEnemyTeamAndBattleAfterItsIntroAndALockedOneDoesNot()
		{
			GameRun.Boot();
			// Waits for the Map scene with no window open, so the taps below reach the map itself
			// and not a boot-time popup.
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot2/MissionTemplate(Clone)"));
			// The assertion expects the Run loop to end without VersusWindow ever appearing, which
			// shows that Slot2's node is still locked for a new player.
			Assert.False(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot1/MissionTemplate(Clone)"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			var versus = UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowController>();
			// The expected number of filled enemy slots comes from the game data's enemy team for
			// the same mission, not from a fixed count.
			var enemies = App.Root.Instance.Session.Data.Missions["ep01_main01"].EnemyTeam.Units;
			Assert.Equal(enemies.Count, versus.EnemySlots.Count(s => s.Card != null));
			// Its Battle button waits for the end event of the window's intro animation.
			var battle = UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton;
			// The button is checked straight after the window opens, before any further frame
			// runs, and only a later Run shows it enabled once the intro has ended.
			Assert.False(battle.enabled);
			Assert.True(GameRun.Run(() => battle.enabled));
		}

		/// <summary>
		/// Path prefix of the Battle tab's content, shared by the quest-feed, notification and
		/// Versus facts below.
		/// </summary>
		const string Content = "SceneCanvas/MiddlePanel/MainFrame/Content/PveContent/";

		/// <summary>
		/// Sends the debug log to the caller's writer before the map has finished loading, so
		/// errors raised while the map and its tab are built are captured too.
		/// </summary>
		static App.Root BootToTheBattleTab(System.IO.StringWriter log)
		{
			var root = GameRun.Boot();
			UnityEngine.Debug.Output = log;
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			return root;
		}

		[Fact]
		public void TheQuestFeedShowsTheDailyQuestWhoseTapOpensItsInfo()
		{
			var log = new System.IO.StringWriter();
			var root = BootToTheBattleTab(log);
			// The tap is retried inside Run because the feed item only exists once the quest feed
			// has filled; Describe gives the hierarchy as the failure message.
			Assert.True(GameRun.Run(() => Player.Host.Tap(Content + "questFeedCntr/QuestFeedItem(Clone)/Quest_Daily_WinMissions")), Player.Host.Describe());
			Assert.Equal(root.Text.GetText("STR_QUEST_DAILY_WIN_MISSIONS"), Player.Host.Find(Content + "questWindowCntr/lblName").GetComponent<UnityEngine.UI.Text>().text);
			// A new player has won no missions yet, so the daily quest's task reads 0 out of 3.
			Assert.Equal(root.Text.GetText("STR_QUEST_TASK_WON_MISSION_PVE") + " (0/3)", Player.Host.Find(Content + "questWindowCntr/Task0/lblTask").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap(Content + "questWindowCntr/btnClose"));
			Assert.False(Player.Host.Find(Content + "questWindowCntr").activeSelf);
			// The log is searched for "Exception" because UI errors here go to the debug log and
			// would not fail the test any other way.
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void AWonMissionMovesTheDailyQuestAndCountsTheEnemiesKilledAndSkipPaysTheRestUnlessGemsAreShort()
		{
			var root = GameRun.Boot();
			var user = root.Session.User;
			PveMissionTests.StartFirstMission(root);
			var record = UnityEngine.Object.FindObjectOfType<App.Vis.BattleSession>().BattleLogic.Recording.Record;
			Assert.True(PveMissionTests.Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"));
			Assert.True(GameRun.Run(() => user.IsMissionFinished("ep01_main01")));
			Assert.NotEqual(0, user.Progress.MinionsKilled);
			// Counts the UnitDeath events on the enemy side, so the profile's MinionsKilled is
			// expected to match the recorded kills exactly.
			Assert.Equal(record.Events.Count(e => e.EventType == App.Battle.MissionRecordEventTypes.UnitDeath && e.Side == App.Battle.Components.CombatSide.Enemy), user.Progress.MinionsKilled);
			// Leaving the win chest returns to the map with VersusWindow open again, so its back
			// button is tapped next.
			Assert.True(PveMissionTests.OpenWinChestAndLeave(() => Player.Host.Where() == "scene Map | windows: VersusWindow"));
			// The back tap is repeated on every poll until the map shows no window, since the
			// button may not respond on the first frame.
			Assert.True(GameRun.Run(() =>
			{
				Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BtnBack");
				return Player.Host.Where() == "scene Map | windows: ";
			}));
			Assert.True(GameRun.Run(() => Player.Host.Tap(Content + "questFeedCntr/QuestFeedItem(Clone)/Quest_Daily_WinMissions")));
			var task = Player.Host.Find(Content + "questWindowCntr/Task0/lblTask").GetComponent<UnityEngine.UI.Text>();
			// One won mission moves the daily quest from 0/3 to 1/3.
			Assert.EndsWith("(1/3)", task.text);
			int gems = user.Profile.HardCurrency;
			user.Profile.HardCurrency = 9;
			Assert.True(Player.Host.Tap(Content + "questWindowCntr/Task0/BtnSkip"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: NotEnoughResourcesWindow"));
			// A skip refused for lack of gems never sends its request to the server.
			Assert.DoesNotContain("skip_quest_task", GameRun.Server.Received);
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/NotEnoughResourcesWindow/btnCancel"));
			// The real balance is put back before the second skip, so it can pay.
			user.Profile.HardCurrency = gems;
			Assert.True(Player.Host.Tap(Content + "questWindowCntr/Task0/BtnSkip"));
			Assert.True(GameRun.Run(() => task.text.EndsWith("(3/3)")));
			Assert.Equal(gems - 10, user.Profile.HardCurrency);
		}

		[Fact]
		public void FingersThatLiftOrLandWhileTouchIsOffStillMoveTheMapAfterwards()
		{
			var touch = new App.Vis.TouchManager();
			int moves = 0;
			// Counts every move callback, whichever finger caused it.
			touch.TouchMoveAction = (position, delta, id) => moves++;
			System.Func<int, UnityEngine.TouchPhase, UnityEngine.Touch> finger = (id, phase) => new UnityEngine.Touch { fingerId = id, phase = phase };
			try
			{
				UnityEngine.Input.touches = new[] { finger(0, UnityEngine.TouchPhase.Began) };
				touch.Update();
				// While touch is off, finger 0 lifts and finger 1 lands, and neither is seen as
				// the fingers' state changes.
				touch.Enabled = false;
				UnityEngine.Input.touches = new[] { finger(0, UnityEngine.TouchPhase.Ended), finger(1, UnityEngine.TouchPhase.Began) };
				touch.Update();
				touch.Enabled = true;
				UnityEngine.Input.touches = new[] { finger(0, UnityEngine.TouchPhase.Began), finger(1, UnityEngine.TouchPhase.Moved) };
				touch.Update();
			}
			finally { UnityEngine.Input.touches = new UnityEngine.Touch[0]; }
			// Finger 0 begins again and finger 1 moves, and exactly one move is expected: finger
			// 1's, although it landed while touch was off.
			Assert.Equal(1, moves);
		}

		[Fact]
		public void VersusShowsTheTeamPowerOfTheCardsTabAlsoAfterAnUpgradeThere()
		{
			var root = BootToTheBattleTab(new System.IO.StringWriter());
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Cards"));
			// The Cards tab's power text is read first and becomes the value that Versus must
			// repeat.
			var cardsTabPower = Player.Host.Find("SceneCanvas/MiddlePanel/MainFrame/Content/CardsContent/TeamPowerTxt").GetComponent<UnityEngine.UI.Text>().text;
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Battle"));
			Assert.True(GameRun.Run(() => Player.Host.Tap("Map/Episodes/Episode1/Slot1/MissionTemplate(Clone)")));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			var power = Player.Host.Find("SceneCanvas/TopPanel/VersusWindow/PlayerTeamPowerTxt").GetComponent<UnityEngine.UI.Text>();
			// STR_TEAM_POWER fills its "value" placeholder with the Cards tab's text, so both
			// places must show the same number.
			Assert.Equal(root.Text.GetText("STR_TEAM_POWER", "value", cardsTabPower), power.text);
			const string Knight = "SceneCanvas/TopPanel/VersusWindow/PlayerSlots/Slot0/Content/Knight/";
			// The knight's slot inside Versus is only tapped after the intro has ended, when the
			// Battle button is enabled.
			Assert.True(GameRun.Run(() => UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton.enabled));
			Assert.True(Player.Host.Tap(Knight + "Root/Btn_Knight"));
			Assert.True(GameRun.Run(() => Player.Host.Tap(Knight + "DetailContainer/Bookm1Content/BtnUpgrade_Knight")));
			Assert.True(GameRun.Run(() => root.Session.User.Cards["Knight"].Level == 2));
			int upgraded = root.Session.Data.Utils.CalculateTeamPower(root.Session.User.GetTeam(0).Where(c => c != null).ToList());
			Assert.NotEqual(cardsTabPower, upgraded.ToString());
			Assert.True(GameRun.Run(() => power.text == root.Text.GetText("STR_TEAM_POWER", "value", upgraded.ToString())), power.text);
			// The server's match record for this player holds the upgraded power as well, so the
			// upgrade reaches the value sent with the match.
			Assert.Equal(upgraded, (int)GameRun.Server.PlayerOf(root.Session.UserId).Match["teamPower"]);
		}

		[Fact]
		public void TheFreeChestNotificationClaimsTheChestIntoTheWinChestWindowAndGoes()
		{
			var log = new System.IO.StringWriter();
			var root = BootToTheBattleTab(log);
			int knights = root.Session.User.Cards["Knight"].Count;
			Assert.True(Player.Host.Tap(Content + "notifiactionCntr/pnlNotif/ChestNotifItem/BtnMapNotif_CHEST"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: WinChestWindow"));
			// Claiming the free chest adds one Knight card at once, before the chest window is
			// dismissed.
			Assert.Equal(knights + 1, root.Session.User.Cards["Knight"].Count);
			// The notification item is removed from the hierarchy rather than hidden, so Find
			// returns null.
			Assert.Null(Player.Host.Find(Content + "notifiactionCntr/pnlNotif/ChestNotifItem"));
			Assert.True(ShopTests.RevealChestOntoTheMap());
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void TheArenaCardOnItsUnlockingMissionOpensItsInfoWindowWhichItsBackButtonCloses()
		{
			var log = new System.IO.StringWriter();
			var root = BootToTheBattleTab(log);
			// The arena card sits in Slot3's mission node, and tapping it opens
			// ArenaCardInfoWindow rather than the mission.
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot3/MissionTemplate(Clone)/Cards/Cell0/ArenaCard(Clone)/CardButton"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: ArenaCardInfoWindow"));
			// The description fills its "name" placeholder with the first arena's localized name.
			Assert.Equal(root.Text.GetText("STR_MAP_ARENA_UNLOCK_DESC", "name", root.Text.GetText("STR_ARENA_1")), Player.Host.Find("SceneCanvas/TopPanel/ArenaCardInfoWindow/lblDescription").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/ArenaCardInfoWindow/BtnBack"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void TheHeroCardOnItsRewardMissionOpensTheNarratorWithTheHerosStory()
		{
			var log = new System.IO.StringWriter();
			var root = BootToTheBattleTab(log);
			// Slot2 is tapped through the hero card's own button, which opens the narrator even
			// though that mission is still locked.
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot2/MissionTemplate(Clone)/Cards/Cell0/Angela1/Root/Btn_Angela1"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: TutorialNarrator"));
			Assert.StartsWith("Angela is the best shot", Player.Host.Find("SceneCanvas/TopPanel/TutorialNarrator/MainPanel/Text").GetComponent<UnityEngine.UI.Text>().text);
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void TheQuitButtonAsksWhetherToQuitWhereNoClosesTheQuestionAndYesQuits()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			var log = new System.IO.StringWriter();
			// The log is redirected only after boot, so it holds the quit window's output alone.
			UnityEngine.Debug.Output = log;
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneMap/BtnQuit"));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/QuitWindow/btnCancel"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			// Cancel closes the question and leaves no quit line in the log.
			Assert.DoesNotContain("[Application] Quit", log.ToString());
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneMap/BtnQuit"));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/QuitWindow/btnConfirm"));
			// Confirm quits at once, with no further frame needed before the log holds the quit
			// line.
			Assert.Contains("[Application] Quit", log.ToString());
			Assert.DoesNotContain("Exception", log.ToString());
		}
	}
}
