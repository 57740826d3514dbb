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
	}
}
