/*
 * Drives the Clans tab of a booted player through its UI paths, tapping and typing through
 * Player.Host. OpenClans first records a finish of the mission named by the data's
 * ClanLockedLevelOrMission so the tab's button responds, and it can make a clan through
 * User.Actions before the UI opens. Shown reads a label's text only while the label is active, so
 * polls can wait on what is actually displayed. The search fact boots twice, once for a founder
 * and once for a joiner, against the same GameRun.Server.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Clans tab (ClansContent) as a player past its unlocking mission reaches it from the main frame's buttons.</summary>
	public class ClansTests
	{
		const string Content = "SceneCanvas/MiddlePanel/MainFrame/Content/ClansContent/";

		/// <summary>Boots a player past the unlocking mission (in a new clan of that name, if one is given) and opens the Clans tab.</summary>
		static App.Root OpenClans(string clan = null)
		{
			var root = GameRun.Boot();
			// With no clan asked for, made is already true and the wait below returns at once;
			// otherwise it waits for CreateClan's callback.
			bool made = clan == null;
			if (clan != null) root.Session.User.Actions.CreateClan(clan, null, "English", r => made = true);
			Assert.True(GameRun.Run(() => made));
			var mission = root.Session.User.Data.Globals.ClanLockedLevelOrMission.Missions[0];
			// The tab stays locked until the first mission in ClanLockedLevelOrMission has a
			// record, so one is written straight into the profile's progress.
			root.Session.User.Profile.Progress.UpdateMissionRecord(mission, new App.Usr.Data.Progress.MissionRecord(System.DateTime.Now));
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Clans"), Player.Host.Describe());
			return root;
		}

		static string Shown(string path)
		{
			var go = Player.Host.Find(path);
			// Returns null for an object that is missing or inactive in the hierarchy, so a poll
			// comparing with a name keeps waiting while the panel is hidden.
			return go != null && go.activeInHierarchy ? go.GetComponent<UnityEngine.UI.Text>().text : null;
		}

		[Fact]
		public void CreatingAClanRefusesAnEmptyNameThenShowsTheNewClan()
		{
			var root = OpenClans();
			Assert.True(Player.Host.Tap(Content + "MyClan/NoClan/CreateClanBtn"));
			var window = "SceneCanvas/TopPanel/ClanNameWindow/";
			int sent = GameRun.Server.Received.Count(t => t == "create_clan");
			// Typing a name and then clearing it leaves the field empty.
			Assert.True(Player.Host.Type(window + "InputNameField", "Wolves") && Player.Host.Type(window + "InputNameField", ""));
			Assert.True(Player.Host.Tap(window + "BtnOk"));
			// A condition that never holds makes Run play out its frames, giving any request time
			// to reach the server.
			GameRun.Run(() => false);
			Assert.Equal(sent, GameRun.Server.Received.Count(t => t == "create_clan"));
			Assert.True(Player.Host.Type(window + "InputNameField", "Wolves"));
			Assert.True(Player.Host.Tap(window + "BtnOk"));
			Assert.True(GameRun.Run(() => Shown(Content + "MyClan/HasClan/NameTxt") == "Wolves"), Player.Host.Describe());
			Assert.NotNull(root.Session.User.ClanKey);
		}

		[Fact]
		public void ChatMessageSentComesBackThroughThePollAndLeavingEmptiesTheClan()
		{
			var root = OpenClans("Bears");
			var chat = Content + "MyClan/HasClan/Chat/";
			Assert.True(GameRun.Run(() => Shown(Content + "MyClan/HasClan/NameTxt") == "Bears"));
			Assert.True(Player.Host.Type(chat + "ChatInputField", "hello clan"));
			Assert.True(Player.Host.Tap(chat + "ChatBtn"));
			// The sent message is displayed only after it comes back from the server, so the wait
			// is for exactly one Text in the chat content.
			Assert.True(GameRun.Run(() => Player.Host.Find(chat + "Scroll/Viewport/Content").GetComponentsInChildren<UnityEngine.UI.Text>().Length == 1), Player.Host.Describe());
			Assert.Equal("hello clan", Player.Host.Find(chat + "Scroll/Viewport/Content").GetComponentInChildren<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap(Content + "MyClan/HasClan/LeaveBtn"));
			Assert.True(GameRun.Run(() => Player.Host.Find(Content + "MyClan/NoClan").activeInHierarchy));
			Assert.Null(root.Session.User.ClanKey);
		}

		[Fact]
		public void SearchFindsAnotherPlayersClanAndJoinsIt()
		{
			// The founder's boot makes the clan; the second boot below is a new player with no
			// clan who must find it.
			var founder = OpenClans("Foxes Den");
			string founderName = founder.Session.User.Id;
			var root = OpenClans();
			var log = new System.IO.StringWriter();
			UnityEngine.Debug.Output = log;
			Assert.True(Player.Host.Tap(Content + "MyClan/GiveClansBtn"));
			// Lower-case "foxes" still finds the clan named "Foxes Den".
			Assert.True(Player.Host.Type(Content + "Search/SearchIF", "foxes"));
			Assert.True(Player.Host.Tap(Content + "Search/SearchBtn"));
			Assert.True(GameRun.Run(() => Player.Host.Tap(Content + "Search/Clans/ClanItem(Clone)/JoinBtn")), Player.Host.Describe());
			Assert.True(GameRun.Run(() => root.Session.User.ClanKey != null));
			Assert.True(Player.Host.Tap(Content + "Bookmarks/MyClan"));
			Assert.True(GameRun.Run(() => Shown(Content + "MyClan/HasClan/NameTxt") == "Foxes Den"), Player.Host.Describe());
			// After joining, the member list holds two rows: the founder and this player.
			Assert.Equal(2, Player.Host.Find(Content + "MyClan/HasClan/Members").transform.childCount);
			// each member row shows the name the game shows for that player (no name chosen: the account id)
			Assert.Equal(new[] { founderName, root.Session.User.Id }.OrderBy(n => n), Player.Host.Find(Content + "MyClan/HasClan/Members").GetComponentsInChildren<App.Ui.ClanMember>().Select(m => m.MemberNameTxt.text).OrderBy(n => n));
			Assert.DoesNotContain("Exception", log.ToString());
		}
	}
}
