using System.Linq;
using App.Net.Api;
using Xunit;

namespace Game.Tests
{
	/// <summary>The net layer as Root joins it: boot and resume sequences, the local server, the remote server and its errors.</summary>
	public class NetBootTests
	{
		[Fact]
		public void BootSequenceBuildsTheUserFromTheServersProfile()
		{
			var root = GameRun.Boot();
			var user = root.Session.User;
			Assert.NotNull(user);
			Assert.Equal(500, user.Profile.SoftCurrency);
			Assert.Equal(new[] { "Archer", "Knight" }, user.Cards.Keys.OrderBy(k => k));
			Assert.NotNull(GameRun.Server.PlayerOf(root.Session.UserId));
		}

		[Fact]
		public void ResumeSequenceRefreshesTheProfile()
		{
			var root = GameRun.Boot();
			GameRun.Server.PlayerOf(root.Session.UserId).Profile["property"]["soft"] = 1234;
			bool resumed = false;
			root.Session.ResumeSequence.OnFinished += () => resumed = true;
			root.Session.ResumeSequence.Boot();
			Assert.True(GameRun.Run(() => resumed));
			Assert.Equal(1234, root.Session.User.Profile.SoftCurrency);
		}

		[Fact]
		public void CardLevelUpIsAnsweredByTheLocalServerWhileABatchIsInFlightAndAlsoReachesTheServer()
		{
			var root = GameRun.Boot();
			var user = root.Session.User;
			App.Net.NetError error = null;
			root.Session.OnNetError += e => error = e;
			EmptyResponse coins = null;
			LevelUpUnitResponse reply = null;
			// The coins batch fails and waits for its retry, in flight all the while.
			GameRun.Server.FailNextWith = 902;
			user.Actions.BuyCoins(100, r => coins = r);
			Assert.True(GameRun.Run(() => error != null));
			// Issued while the failed coins batch is still held, so a reply before error.Resume
			// can only come from the local server.
			user.Actions.LevelUpUnit("Knight", r => reply = r);
			Assert.True(GameRun.Run(() => reply != null));
			Assert.Equal(5, reply.XpGained);
			Assert.Null(coins);
			error.Resume();
			Assert.True(GameRun.Run(() => coins != null));
			var onServer = GameRun.Server.PlayerOf(root.Session.UserId).Profile;
			// The server's copy reaches level 2 only after the resumed traffic delivers the
			// level-up.
			Assert.True(GameRun.Run(() => (int)onServer["units"]["all"][0]["level"] == 2));
			int frames = 0;
			// The condition is true on its sixth check, so five frames run, letting any late
			// server reply apply before the client values are checked.
			GameRun.Run(() => ++frames > 5);
			var knight = user.Cards["Knight"];
			Assert.Equal(2, knight.Level);
			Assert.Equal(2, knight.Count);
			// Boot gives 500 and the bought 100 makes 600 (as the purchase test shows), so the
			// level-up accounts for the other 20.
			Assert.Equal(580, user.Profile.SoftCurrency);
			Assert.Equal(5, user.Profile.CurrentXp);
		}

		[Fact]
		public void RequestsAcceptedWhileOlderOnesWaitToBeBatchedGetTheirOwnReplies()
		{
			var root = GameRun.Boot();
			var actions = root.Session.User.Actions;
			App.Net.NetError error = null;
			root.Session.OnNetError += e => error = e;
			int coins = 0;
			// The first batch fails and waits for its retry; the second request waits behind it.
			GameRun.Server.FailNextWith = 902;
			actions.BuyCoins(100, r => coins++);
			actions.BuyCoins(100, r => coins++);
			Assert.True(GameRun.Run(() => error != null));
			GetLeaderboardResponse board = null;
			// Accepted after the error while two older requests wait; the test expects the coins
			// callbacks to total 3, so this one is answered too.
			actions.BuyCoins(100, r => coins++);
			actions.GetLeaderboard(App.Net.LeaderboardTypes.Top, App.Map.Arena.FIRST_ARENA, r => board = r);
			int frames = 0;
			// Five frames run so the newer requests are queued behind the held batch before
			// Resume.
			GameRun.Run(() => ++frames > 5);
			error.Resume();
			Assert.True(GameRun.Run(() => board != null && coins == 3));
		}

		[Fact]
		public void RequestTheLocalServerDoesNotHandleGoesToTheServerAndItsReplyApplies()
		{
			var root = GameRun.Boot();
			EmptyResponse reply = null;
			root.Session.User.Actions.BuyCoins(100, r => reply = r);
			Assert.True(GameRun.Run(() => reply != null));
			Assert.Equal(600, root.Session.User.Profile.SoftCurrency);
			Assert.Equal(90, root.Session.User.Profile.HardCurrency);
		}

		[Theory]
		[InlineData(903, "STR_OLD_CLIENT")]
		[InlineData(904, "STR_OLD_CLIENT")]
		[InlineData(500, "STR_SERVER_INTERNAL_ERROR")]
		[InlineData(902, "STR_NO_SERVER")]
		public void ServerErrorStatusReachesTheSessionsErrorEventWithItsMessage(int status, string text)
		{
			var root = GameRun.Boot();
			string error = null;
			root.Session.OnNetError += e => error = e.Message;
			GameRun.Server.FailNextWith = status;
			root.Session.User.Actions.BuyCoins(100, r => { });
			Assert.True(GameRun.Run(() => error != null));
			// The message is looked up through root.Text, so the check holds whatever the
			// localized string is.
			Assert.Equal(root.Text.GetText(text), error);
		}

		[Fact]
		public void UnknownUserReplyReachesTheSessionsErrorEvent()
		{
			var root = GameRun.Boot();
			string error = null;
			root.Session.OnNetError += e => error = e.Message;
			root.Session.UserId = "unknown-user";
			root.Session.User.Actions.BuyCoins(100, r => { });
			Assert.True(GameRun.Run(() => error != null));
			Assert.Equal(root.Text.GetText("STR_USER_DATA_NOT_FOUND"), error);
		}
	}
}
