using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The campaign map: a tap on a mission node of the Battle tab's map opens the Versus window, as the map's handler routes it; the map scene's quit button.</summary>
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
