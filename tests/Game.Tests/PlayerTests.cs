/*
 * Covers how the game starts: a plain boot that must reach the Map with its HUD and buttons, and a
 * manual start from the Intro scene where one tap must lead through the boot to the Map.
 */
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

		[Fact]
		public void ATapOnTheIntroStopsTheLogoTimerAndTheIntroAnimationsEndStartsTheBoot()
		{
			UnityEngine.Engine.Reset();
			// The flag is static, so it is cleared here; otherwise the wait below could pass on a
			// previous test's boot.
			App.Root.BootFinished = false;
			// A fresh folder under the temp directory, named by a new GUID, keeps earlier runs'
			// saved data out.
			Player.Host.Configure(Player.Host.FindRoot(), GameRun.Server.Url, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N")));
			var log = new System.IO.StringWriter();
			UnityEngine.Debug.Output = log;
			Player.Host.Start("Intro");
			UnityEngine.Engine.RunFrame();
			Assert.True(Player.Host.Tap("Intro/TapArea"));
			Assert.True(GameRun.Run(() => App.Root.BootFinished && SceneManager.GetActiveScene().name == "Map"));
			Assert.DoesNotContain("Exception", log.ToString());
		}
	}
}
