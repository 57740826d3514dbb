using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Battle tab: a tap on a mission node of its campaign map opens the Versus window, as the map's handler routes it; its quest feed and free-chest notification (PveContent); the map scene's quit button.</summary>
	public class CampaignMapTests
	{
		[Fact]
		public void TapOnAnUnlockedMissionOpensVersusWithItsEnemyTeamAndBattleAfterItsIntroAndALockedOneDoesNot()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot2/MissionTemplate(Clone)"));
			Assert.False(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot1/MissionTemplate(Clone)"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			var versus = UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowController>();
			var enemies = App.Root.Instance.Session.Data.Missions["ep01_main01"].EnemyTeam.Units;
			Assert.Equal(enemies.Count, versus.EnemySlots.Count(s => s.Card != null));
			// Its Battle button waits for the end event of the window's intro animation.
			var battle = UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton;
			Assert.False(battle.enabled);
			Assert.True(GameRun.Run(() => battle.enabled));
		}

		const string Content = "SceneCanvas/MiddlePanel/MainFrame/Content/PveContent/";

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
			Assert.True(GameRun.Run(() => Player.Host.Tap(Content + "questFeedCntr/QuestFeedItem(Clone)/Quest_Daily_WinMissions")), Player.Host.Describe());
			Assert.Equal(root.Text.GetText("STR_QUEST_DAILY_WIN_MISSIONS"), Player.Host.Find(Content + "questWindowCntr/lblName").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal(root.Text.GetText("STR_QUEST_TASK_WON_MISSION_PVE") + " (0/3)", Player.Host.Find(Content + "questWindowCntr/Task0/lblTask").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap(Content + "questWindowCntr/btnClose"));
			Assert.False(Player.Host.Find(Content + "questWindowCntr").activeSelf);
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void TheFreeChestNotificationClaimsTheChestIntoTheWinChestWindowAndGoes()
		{
			var log = new System.IO.StringWriter();
			var root = BootToTheBattleTab(log);
			int knights = root.Session.User.Cards["Knight"].Count;
			Assert.True(Player.Host.Tap(Content + "notifiactionCntr/pnlNotif/ChestNotifItem/BtnMapNotif_CHEST"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: WinChestWindow"));
			Assert.Equal(knights + 1, root.Session.User.Cards["Knight"].Count);
			Assert.Null(Player.Host.Find(Content + "notifiactionCntr/pnlNotif/ChestNotifItem"));
			Assert.True(ShopTests.RevealChestOntoTheMap());
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void TheArenaCardOnItsUnlockingMissionOpensItsInfoWindow()
		{
			var log = new System.IO.StringWriter();
			var root = BootToTheBattleTab(log);
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot3/MissionTemplate(Clone)/Cards/Cell0/ArenaCard(Clone)/CardButton"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: ArenaCardInfoWindow"));
			Assert.Equal(root.Text.GetText("STR_MAP_ARENA_UNLOCK_DESC", "name", root.Text.GetText("STR_ARENA_1")), Player.Host.Find("SceneCanvas/TopPanel/ArenaCardInfoWindow/lblDescription").GetComponent<UnityEngine.UI.Text>().text);
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void TheQuitButtonAsksWhetherToQuitWhereNoClosesTheQuestionAndYesQuits()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			var log = new System.IO.StringWriter();
			UnityEngine.Debug.Output = log;
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneMap/BtnQuit"));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/QuitWindow/btnCancel"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
			Assert.DoesNotContain("[Application] Quit", log.ToString());
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneMap/BtnQuit"));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/QuitWindow/btnConfirm"));
			Assert.Contains("[Application] Quit", log.ToString());
			Assert.DoesNotContain("Exception", log.ToString());
		}
	}
}
