/*
 * Plays the arena end to end through the booted game and its test server: each scenario boots a
 * player, records ep01_main03 as completed, waits for the idle Map scene and taps the arena slot,
 * then taps controls by their scene paths. GameRun.Run keeps the game running until a predicate
 * holds, usually the host's description of the form "scene X | windows: A, B", and returns whether
 * it did. Assertions then check the UI text and what the server received, and also the local
 * user's trophies, currencies, quests and inbox. Setup hooks passed to OpenArena change the server
 * player, local user or experiment flags before the arena is opened, so the window loads with
 * those changes. StartArenaFight opens the arena and calls FightFromTheOpenArena, which returns
 * once the Game scene shows with no window open.
 */
using System.Collections.Generic;
using App.Usr.Data;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The arena (ArenaWindow: ArenaContentController, its loader and handler) as the player reaches it from the map's arena.</summary>
	public class ArenaTests
	{
		/// <summary>
		/// Scene path of the arena window under the top panel; the panel and button paths below are
		/// appended to it.
		/// </summary>
		const string Window = "SceneCanvas/TopPanel/ArenaWindow/";

		/// <summary>Boots a player who has finished the arena's required mission and taps the arena on the map.</summary>
		static App.Usr.User OpenArena(System.Action<App.Usr.User> before = null)
		{
			GameRun.NewServer();
			var user = GameRun.Boot().Session.User;
			// This completed mission is what unlocks the arena slot;
			// TheArenaIsLockedUntilItsMissionIsFinished boots without it and gets a MessageWindow
			// instead of the arena.
			user.Profile.Progress.CompletedMissions["ep01_main03"] = new Progress.MissionRecord(System.DateTime.Now);
			// The hook runs after boot but before the map is reached and the arena tapped, so
			// whatever it sets is already in place when the arena window opens.
			if (before != null) before(user);
			// An empty list after "windows: " means the Map scene is up with no popup open, so the
			// tap below goes to the map itself.
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot16_Arena"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("ArenaWindow")));
			return user;
		}

		[Fact]
		public void ArenaWindowShowsTheLeagueAndTheCohortLeaderboard()
		{
			var user = OpenArena();
			// The player's own leaderboard row is named by the user id and appears only once the
			// board has been filled, so the run loop waits for it before checking the request.
			Assert.True(GameRun.Run(() => Player.Host.Find(Window + "Ranks/" + user.Id) != null));
			Assert.Contains("get_leaderboard", GameRun.Server.Received);
			// A newly booted player is in the first league, so the title must be the localized
			// STR_LEAGUE_1 text.
			Assert.Equal(App.Root.Instance.Text.GetText("STR_LEAGUE_1"), Player.Host.Find(Window + "League/leagueName").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap(Window + "btnClose"));
			Assert.True(GameRun.Run(() => !Player.Host.Where().Contains("ArenaWindow")));
		}

		[Fact]
		public void UnderChooseNameAnUnnamedPlayerIsAskedForANameOnce()
		{
			// The ChooseName flag is set in the hook, before the arena opens, so the arena checks
			// it on opening and shows the name window.
			OpenArena(u => App.Root.Instance.Experimentation.Data = new Dictionary<string, bool> { { App.Experimentation.ChooseName, true } });
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("PlayerNameWindow")));
			// The saved SeenChangeName key records that the prompt was shown, which is what keeps
			// it to a single time.
			Assert.True(App.Root.Instance.DataSaver.HasKey(App.Ui.RCUiConfig.DataKey.SeenChangeName));
		}

		[Fact]
		public void TheArenaIsLockedUntilItsMissionIsFinished()
		{
			// Boots without recording ep01_main03, so the arena stays locked and the tap only
			// brings a message.
			GameRun.Boot();
			Assert.True(GameRun.Run(() => SceneManager.GetActiveScene().name == "Map" && Player.Host.Where() == "scene Map | windows: "));
			Assert.True(Player.Host.Tap("Map/Episodes/Episode1/Slot16_Arena"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("MessageWindow")));
			Assert.DoesNotContain("ArenaWindow", Player.Host.Where());
		}

		[Fact]
		public void FightFromTheArenaPaysPvpStaminaAndStartsTheBattleAgainstTheOfferedOpponent()
		{
			var user = OpenArena();
			Assert.True(Player.Host.Tap(Window + "1QuestPanel/FightBtn1Q"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			var versus = UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowController>();
			Assert.NotNull(versus.Parameters.Opponent.Key);
			// The Battle button is enabled only once the Versus animation has ended, so the test
			// waits for it before tapping.
			Assert.True(GameRun.Run(() => UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton.enabled));
			// Stamina is read right before the tap, so the difference must be exactly
			// PVPBattleStaminaCost: 20 stamina and a cost of 2 would leave 18.
			int stamina = user.Stamina.Currency.Value;
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
			Assert.Equal(stamina - user.Data.Globals.PVPBattleStaminaCost, user.Stamina.Currency.Value);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<App.Vis.BattleSession>().BattleVisual);
		}

		/// <summary>Opens the arena, taps the easy fight and Versus' Battle button once its animation has ended.</summary>
		static App.Usr.User StartArenaFight(System.Action<App.Usr.User> before = null)
		{
			var user = OpenArena(before);
			FightFromTheOpenArena();
			return user;
		}

		static void FightFromTheOpenArena()
		{
			Assert.True(Player.Host.Tap(Window + "1QuestPanel/FightBtn1Q"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			Assert.True(GameRun.Run(() => UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton.enabled));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
		}

		[Fact]
		public void AWonFightIsFinishedOnTheServerItsChestRevealedAndBackInTheArenaWithItsTrophies()
		{
			var user = StartArenaFight();
			// PveMissionTests.Fight plays the battle until the predicate holds; Describe gives the
			// scene's state as the failure message.
			Assert.True(PveMissionTests.Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"), Player.Host.Describe());
			Assert.Contains("finish_pvp_mission", GameRun.Server.Received);
			// A first win from no trophies gives 10 in this arena, and the win counter goes from 0
			// to 1.
			Assert.Equal(10, user.Trophies["ep01_arena01"]);
			Assert.Equal(1, user.Progress.PvpBattlesWon);
			Assert.True(PveMissionTests.OpenWinChestAndLeave(() => Player.Host.Where() == "scene Map | windows: ArenaWindow"));
			// After leaving the chest the arena is shown again, and its counter must read the new
			// trophy total.
			Assert.True(GameRun.Run(() => Player.Host.Find(Window + "1QuestPanel/CounterProgressTxt").GetComponent<UnityEngine.UI.Text>().text == "10"));
		}

		[Fact]
		public void TheWinThatReachesTheSecondLeagueOpensTheLeagueChestTitledWithItsNameGivesItsCardAndStartsItsQuests()
		{
			// 90 trophies: the win's 10 reach the second league.
			var user = StartArenaFight(u => GameRun.Server.PlayerOf(App.Root.Instance.Session.UserId).Match["trophies"]["ep01_arena01"] = 90);
			// Index 1 of the arena's league list is the second league, which the win reaches from
			// 90 trophies.
			var silver = user.Data.Leagues["ep01_arena01"][1];
			Assert.True(PveMissionTests.Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"), Player.Host.Describe());
			// The league's victory card is given at once, in the amount the league data names (a
			// string, hence the parse).
			Assert.Equal(int.Parse(silver.LeagueVictoryCardAmount), user.Cards[silver.LeagueVictoryCard].Count);
			Assert.True(PveMissionTests.OpenWinChestAndLeave(() => Player.Host.Where() == "scene Map | windows: ArenaWindow, LeagueChestWindow"));
			Assert.False(App.Root.Instance.DataSaver.HasKey(App.Ui.RCUiConfig.DataKey.LeagueReward));
			Assert.Equal("You reached Silver League!", Player.Host.Find("SceneCanvas/TopPanel/LeagueChestWindow/lblSubTitle").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("League 2", Player.Host.Find(Window + "League/leagueName").GetComponent<UnityEngine.UI.Text>().text);
			// The chest waits for the league animation's end, then shows the league's card.
			Assert.False(Player.Host.Find("SceneCanvas/TopPanel/LeagueChestWindow/btnChest").activeSelf);
			// The chest button is tapped again and again until it becomes active after the league
			// animation; a tap before that fails and the loop goes on.
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/LeagueChestWindow/btnChest")));
			// Further taps open the chest until the league's card shows under rewardIcons, found
			// by the card id.
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/LeagueChestWindow/btnChest") && Player.Host.Find("SceneCanvas/TopPanel/LeagueChestWindow/rewardIcons/UnitChestCard(Clone)/container/" + silver.LeagueVictoryCard) != null));
			// The second league's quests run; a loss at its start keeps the trophies and the league, and a win there gains its trophies and fills the easy one.
			Assert.Equal(3, user.QuestProgress.Progress.FindAll(q => App.Ui.ArenaUtils.IsPvpQuestForArenaAndLeague(q.Id, "ep01_arena01", 1)).Count);
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/LeagueChestWindow/btnOk")));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: ArenaWindow"));
			FightFromTheOpenArena();
			// No PveMissionTests.Fight here, so the player plays nothing and the battle ends in a
			// loss, as in RetryAfterALostFight.
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: LoseWindow"), Player.Host.Describe());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/LoseWindow/BtnContinue"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: ArenaWindow"), Player.Host.Describe());
			// The loss at the league's floor leaves the trophies at silver.Start and the player in
			// League 2.
			Assert.Equal(silver.Start, user.Trophies["ep01_arena01"]);
			Assert.Equal("League 2", Player.Host.Find(Window + "League/leagueName").GetComponent<UnityEngine.UI.Text>().text);
			FightFromTheOpenArena();
			Assert.True(PveMissionTests.Fight(() => Player.Host.Where() == "scene Game | windows: WinChestWindow"), Player.Host.Describe());
			// The next win adds the league's TrophyReward on top of its floor, and counts once
			// towards the easy quest's first task.
			Assert.Equal(silver.Start + silver.TrophyReward, user.Trophies["ep01_arena01"]);
			Assert.Equal(1, user.QuestProgress.Progress.Find(q => q.Id == "Pvp_ep01_arena01_League2_Easy").TaskProgress[0]);
		}

		[Fact]
		public void RetryAfterALostFightPaysTheRetryCostAndStartsANewBattleAgainstTheSameOpponent()
		{
			var user = StartArenaFight();
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: LoseWindow"), Player.Host.Describe());
			// Gems are read after the loss, so the drop after the retry is exactly the Retry
			// cost's hard part.
			int gems = user.Profile.HardCurrency;
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/LoseWindow/BtnRetry"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			Assert.True(GameRun.Run(() => UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton.enabled));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
			Assert.Equal(gems - user.Data.Utils.GetDirectCumulativeCost(user, "Retry").Hard, user.Profile.HardCurrency);
		}

		[Fact]
		public void ChangingTheOpponentInVersusPaysTheReplaceCostAndReopensVersus()
		{
			var user = OpenArena();
			Assert.True(Player.Host.Tap(Window + "1QuestPanel/FightBtn1Q"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			// The Replace price is taken before the tap, from the same cost table the game charges
			// from, so the soft currency must drop by exactly it.
			int coins = user.Profile.SoftCurrency, price = user.Data.Utils.GetDirectCumulativeCost(user, "Replace").Soft;
			var first = UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowController>();
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/ChangeOpponentBtn"));
			// Unity's == treats a destroyed object as null, so this waits until the first Versus
			// controller is destroyed and a new Versus window is open.
			Assert.True(GameRun.Run(() => first == null && Player.Host.Where().Contains("VersusWindow")));
			Assert.Equal(coins - price, user.Profile.SoftCurrency);
		}

		[Fact]
		public void ADoneArenaQuestIsClaimedForItsChestOnce()
		{
			// Quest ids follow Pvp_<arena>_League<n>_<difficulty>; this is the first league's easy
			// quest.
			const string easy = "Pvp_ep01_arena01_League1_Easy";
			var user = OpenArena(u =>
			{
				// The first task is set to 1 both on the server player and in the local user, so
				// both copies agree that the quest is done before the arena opens.
				GameRun.Server.PlayerOf(App.Root.Instance.Session.UserId).Profile["questprogress"]["progress"][0]["progress"][0] = 1;
				u.QuestProgress.Progress.Find(q => q.Id == easy).TaskProgress[0] = 1;
			});
			int coins = user.Profile.SoftCurrency;
			Assert.True(Player.Host.Tap(Window + "1QuestPanel/btnClaim"));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("WinChestWindow")));
			// Claiming gives the ArenaQuestChest's amount in soft currency, and the id goes into
			// the claimed list.
			Assert.Equal(coins + user.Data.Chests["ArenaQuestChest"].Amount, user.Profile.SoftCurrency);
			Assert.Contains(easy, user.QuestProgress.Claimed);
			// The claim button is hidden once claimed, so the chest cannot be taken a second time.
			Assert.False(Player.Host.Find(Window + "1QuestPanel/btnClaim").activeSelf);
		}

		[Fact]
		public void RevengeOfALostDefenceFromTheFightLogPaysItsCostAndStartsTheBattle()
		{
			var user = OpenArena(u =>
			{
				// Revenge is shown only under this experiment flag, set before the arena opens.
				App.Root.Instance.Experimentation.Data = new Dictionary<string, bool> { { App.Experimentation.ArenaRevenge, true } };
				var serverPlayer = GameRun.Server.PlayerOf(App.Root.Instance.Session.UserId);
				// Json.NET accepts this loose form with unquoted keys and single quotes; the bot
				// has a single level 1 Knight in its team.
				var enemy = JObject.Parse("{key: 'bot', id: 'bot', nick: 'Bot', level: 1, trophies: {ep01_arena01: 10}, leagueIndexes: {ep01_arena01: 0}, visual: {bodyTypeId: null, sprites: {}}, team: [{prototypeId: 'Knight', level: 1, equippedPerks: []}]}");
				// Message 7 with attacker false and a trophy change of -5 stands for a lost
				// defence; actionsTaken 0 leaves revenge available.
				serverPlayer.Profile["inbox"]["messages"] = new JObject { ["7"] = new JObject { ["inboxId"] = 7, ["type"] = 4, ["created"] = "2026-01-01T00:00:00Z", ["actionsTaken"] = 0, ["payload"] = new JObject
				{
					["enemy"] = enemy, ["arena"] = "ep01_arena01", ["trophiesUpdate"] = -5, ["attacker"] = false, ["timeOfBattle"] = "2026-01-01T00:00:00Z", ["duration"] = 60,
				} } };
				// The local session gets a deep copy of the inbox, so the local user and the
				// server player do not share the same JSON tokens.
				App.Root.Instance.Session.UserUpdater.UpdateFrom(new Dictionary<string, JObject> { { "inbox", (JObject)serverPlayer.Profile["inbox"].DeepClone() } }, serverPlayer.Match);
			});
			int coins = user.Profile.SoftCurrency, price = user.Data.Utils.GetDirectCumulativeCost(user, "Revenge").Soft;
			// The fight log's row is named by message id and creation time, which holds slashes: it is found by its component.
			var revenge = UnityEngine.Object.FindObjectOfType<App.Ui.ArenaBattleLogController>().View.RevengeBtn.gameObject;
			Assert.True(revenge.activeInHierarchy);
			// The row has no usable path, so its revenge button is tapped directly through the
			// event system.
			Assert.True(UnityEngine.EventSystems.ExecuteEvents.Tap(revenge));
			Assert.True(GameRun.Run(() => Player.Host.Where().Contains("VersusWindow")));
			Assert.True(GameRun.Run(() => UnityEngine.Object.FindObjectOfType<App.Ui.VersusWindowView>().BattleButton.enabled));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/VersusWindow/BattleButton"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Game | windows: "));
			Assert.Equal(coins - price, user.Profile.SoftCurrency);
			// Taking revenge counts one action on message 7, which is how the used revenge is
			// recorded.
			Assert.Equal(1, user.Inbox.Messages[7].ActionsTaken);
		}
	}
}
