using Xunit;

namespace Game.Tests
{
	/// <summary>The Options tab (OptionsContent) as the player reaches it from the main frame's buttons.</summary>
	public class OptionsTests
	{
		[Fact]
		public void SoundAndMusicSwitchesTurnTheSavedOptionsOffAndOn()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Options"));
			var options = "SceneCanvas/MiddlePanel/MainFrame/Content/OptionsContent/";
			GameRun.Run(() => false);
			foreach (var option in new[] { "Sfx", "Music" })
			{
				var key = option == "Sfx" ? App.OptionsDefs.Options.SfxEnabled : App.OptionsDefs.Options.MusicEnabled;
				bool before = root.DataSaver.GetBool(key);
				Assert.True(Player.Host.Tap(options + option + "/BtnSwitch"));
				Assert.True(!before == root.DataSaver.GetBool(key), option);
				Assert.True(Player.Host.Tap(options + option + "/BtnSwitch"));
				Assert.Equal(before, root.DataSaver.GetBool(key));
			}
		}

		[Fact]
		public void EulaButtonShowsTheLicencePageUntilBack()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Options"));
			GameRun.Run(() => false);
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Content/OptionsContent/BtnEULA"));
			var web = Player.Host.Find("SceneCanvas/TopPanel/EulaWindow/WebView").GetComponent<UniWebView>();
			Assert.Equal("file:///android_asset/EULA.html", web.url);
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/EulaWindow/BtnBack")));
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/EulaWindow") == null), Player.Host.Where());
		}
	}
}
