using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The battle preview as the Player opens it in the booted game: its scene's BattlePreviewSession loads the switcher's environment.</summary>
	public class BattlePreviewTests
	{
		[Fact]
		public void PreviewSceneOpenedFromTheMapLoadsTheFirstListedEnvironment()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"), Player.Host.Where());
			Player.Host.OpenBattlePreview();
			App.Vis.BattlePreviewSession session = null;
			Assert.True(GameRun.Run(() => (session = Object.FindObjectOfType<App.Vis.BattlePreviewSession>()) != null && session.BattleVisual?.BattleHandler != null), Player.Host.Where());
			Assert.Equal("Env_03_b", session.BattleConfig.Level.EnvironmentId);
			Assert.NotNull(session.BattleVisual.Context.BattleEnv);
		}
	}
}
