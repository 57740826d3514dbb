using App.Usr.Data;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The arena (ArenaWindow: ArenaContentController, its loader and handler) as the player reaches it from the map's arena.</summary>
	public class ArenaTests
	{
		const string Window = "SceneCanvas/TopPanel/ArenaWindow/";

		/// <summary>Boots a player who has finished the arena's required mission and taps the arena on the map.</summary>
		static App.Usr.User OpenArena(System.Action<App.Usr.User> before = null)
		{
			var user = (App.Usr.User)GameRun.Boot().Session.User;
			user.Profile.Progress.CompletedMissions["M1_03"] = new Progress.MissionRecord(System.DateTime.Now);
			if (before != null) before(user);
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			Assert.True(Player.Host.Tap("Map/Episodes/E1/Arena"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("ArenaWindow")));
			return user;
		}

		[Fact]
		public void ArenaWindowShowsTheLeagueAndTheCohortLeaderboard()
		{
			var user = OpenArena();
			Assert.True(GameRun.Run(() => Player.Host.Find(Window + "Ranks/" + user.Id) != null));
			Assert.Contains("get_leaderboard", GameRun.Server.Received);
			Assert.Equal(App.Root.Instance.Text.GetText("STR_LEAGUE_1"), Player.Host.Find(Window + "League/leagueName").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap(Window + "btnClose"));
			Assert.True(GameRun.Run(() => !Player.Host.Where().Contains("ArenaWindow")));
		}

		[Fact]
		public void FightFromTheArenaPaysPvpStaminaAndStartsTheBattleAgainstTheOfferedOpponent()
		{
			var user = OpenArena();
			Assert.True(Player.Host.Tap(Window + "EasyQuest/btnFight"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			var versus = UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowController>();
			Assert.NotNull(versus.Parameters.Opponent.Key);
			UnityEngine.Object.FindObjectOfType<App.Ui.AnimationHelpController>().OnAnimationEnd();
			int stamina = user.Stamina.Currency.Value;
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
			Assert.Equal(stamina - user.Data.Globals.PVPBattleStaminaCost, user.Stamina.Currency.Value);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<App.Vis.BattleSession>().BattleVisual);
		}

		[Fact]
		public void ADoneArenaQuestIsClaimedForItsChestOnce()
		{
			const string easy = "Pvp_ep01_arena01_League1_Easy";
			var user = OpenArena(u =>
			{
				GameRun.Server.PlayerOf(App.Root.Instance.Session.UserId).Profile["questprogress"]["progress"][0]["progress"][0] = 1;
				u.QuestProgress.Progress.Find(q => q.Id == easy).TaskProgress[0] = 1;
			});
			int coins = user.Profile.SoftCurrency;
			Assert.True(Player.Host.Tap(Window + "EasyQuest/btnClaim"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("WinChestWindow")));
			Assert.Equal(coins + user.Data.Chests["ArenaQuestChest"].Amount, user.Profile.SoftCurrency);
			Assert.Contains(easy, user.QuestProgress.Claimed);
			Assert.False(Player.Host.Find(Window + "EasyQuest/btnClaim").activeSelf);
		}
	}
}
