using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start: the Player's first scene boots the game against the server stand-in, through the bundle step, to the Map.</summary>
	public class PlayerTests
	{
		[Fact]
		public void FirstSceneBootsToTheMapWithItsMainFrameAndHud()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			var screen = Player.Host.Describe();
			Assert.Contains("MainFrame/Hud/lblSoftCurrency: 500", screen);
			Assert.Contains("button SceneCanvas/MiddlePanel/MainFrame/Buttons/Battle", screen);
		}
	}
}
