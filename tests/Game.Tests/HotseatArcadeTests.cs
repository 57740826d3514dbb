using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The hotseat arcade as WthOMatRoot joins it from its own first scene: landing, versus (team pick on the keyboard), Game in Hotseat mode (ranged units shoot), win/lose, versus again.</summary>
	public class HotseatArcadeTests
	{
		static void Press(KeyCode key)
		{
			Event.current = new Event { type = EventType.KeyDown, keyCode = key };
			Engine.RunFrame();
		}

		[Fact]
		public void PlayersPickTeamsOnTheKeyboardPlayAHotseatBattleAndTheResultReturnsToVersus()
		{
			Engine.Reset();
			Player.Host.Configure(Player.Host.FindRoot(), GameRun.Server.Url, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N")));
			Player.Host.Start("WthOMatIntro");
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene WthOMatLanding | windows: WthOMatVersusWindow"), Player.Host.Where());
			Press(KeyCode.E); // player 1: team 2
			Press(KeyCode.Z); // player 2: team 0
			Press(KeyCode.Y); // player 1 ready
			Press(KeyCode.N); // player 2 ready
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "), Player.Host.Where());
			var session = Object.FindObjectOfType<App.Vis.BattleSession>();
			Assert.Equal(App.Battle.BattleModes.Hotseat, session.BattleMode);
			Assert.Equal("MovingFront1", App.Root.Instance.Session.User.Profile.Cards.Teams[0][0]);
			Assert.Equal("Angela1", session.BattleParams.Opponent.Units[1].Id);
			var log = new System.IO.StringWriter();
			Debug.Output = log;
			var energy = Player.Host.Find("SceneCanvas/BottomPanel/UiSceneWthOMatGame/EnergyBar/energyValue").GetComponent<UnityEngine.UI.Text>();
			Assert.True(GameRun.Run(() => energy.text == "10"), "player 1's energy text did not rise: " + energy.text);
			Assert.True(GameRun.Run(() => { Press(KeyCode.Q); return Object.FindObjectsOfType<App.Vis.Visual>().Any(v => v.name == "MovingFront1"); }), "player 1's key summoned nothing");
			Assert.NotEqual("10", energy.text);
			Assert.True(GameRun.Run(() => { Press(KeyCode.X); Press(KeyCode.C); return Object.FindObjectsOfType<App.Vis.ProjectileVisual>().Any(); }), "player 2's ranged units shot nothing");
			// player 2's summoner falls: player 1 wins, the result window shows, and when its banner's clip ends the versus screen is back
			session.BattleLogic.Lookup.Health.RemoveComponent(session.BattleLogic.EnemyId);
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: WthOMatWinLoseWindow"), Player.Host.Where());
			Assert.True(Player.Host.Find("SceneCanvas/TopPanel/WthOMatWinLoseWindow/Win").activeSelf);
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: WthOMatVersusWindow"), Player.Host.Where());
			Assert.DoesNotContain("Exception", log.ToString());
		}
	}
}
