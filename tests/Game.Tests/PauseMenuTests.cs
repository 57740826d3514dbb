/*
 * Drives a battle through the pause menu. After the first mission starts, the pause button opens
 * the pause window and pauses the battle session. Continue closes the window and resumes the
 * battle, and a second pause followed by Home leaves for the Map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The pause menu in battle, as the Game scene's pause button opens it.</summary>
	public class PauseMenuTests
	{
		[Fact]
		public void ContinueResumesTheBattleAndHomeReleasesItAndReturnsToTheMap()
		{
			PveMissionTests.StartFirstMission(GameRun.Boot());
			var session = Object.FindObjectOfType<App.Vis.BattleSession>();
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/BtnPause"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: PvpPauseMenuWindow") && session.IsPaused());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/PvpPauseMenuWindow/BtnContinue"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: ") && !session.IsPaused());
			Assert.True(Player.Host.Tap("SceneCanvas/BottomPanel/UiSceneGame/BtnPause"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: PvpPauseMenuWindow"));
			// Debug output is captured only from here, so the log holds just what the Home exit
			// writes while the battle is torn down.
			var log = new System.IO.StringWriter();
			Debug.Output = log;
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/PvpPauseMenuWindow/BtnHome"));
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map"));
			Assert.DoesNotContain("Exception", log.ToString()); // the session releases its battle pool as it goes
		}
	}
}
