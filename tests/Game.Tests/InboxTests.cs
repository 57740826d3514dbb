using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>Inbox pop-ups as InboxController shows them: a message in the profile, read at the map's load or after a resume, opens its window over the Map.</summary>
	public class InboxTests
	{
		/// <summary>A plain text opens the message window, one with a reward the reward window; OK deletes it on the server and saves it seen.</summary>
		[Theory]
		[InlineData("{text: 'Hello'}", "InboxMessageWindow", false)]
		[InlineData("{text: 'A gift', reward: {SC: 100, HC: 5}}", "PromoRewardWindow", true)]
		public void APlainTextMessageOpensItsWindowOverTheMapAndOkDeletesIt(string payload, string window, bool atMapLoad)
		{
			var messages = new JObject { ["4"] = new JObject { ["inboxId"] = 4, ["type"] = 3, ["payload"] = JObject.Parse(payload), ["actionsTaken"] = 0 } };
			App.Root root;
			if (atMapLoad)
			{
				GameRun.Server.EditNewPlayer = p => p["userProfile"]["inbox"]["messages"] = messages;
				try { root = GameRun.Boot(); }
				finally { GameRun.Server.EditNewPlayer = null; }
			}
			else
			{
				root = GameRun.Boot();
				Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: "));
				GameRun.Server.PlayerOf(root.Session.UserId).Profile["inbox"]["messages"] = messages;
				root.gameObject.SendMessage("OnApplicationPause", false);
			}
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: " + window), Player.Host.Where());
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/" + window + "/btnOK"));
			var inbox = GameRun.Server.PlayerOf(root.Session.UserId).Profile["inbox"];
			Assert.True(GameRun.Run(() => !inbox["messages"].HasValues && Player.Host.Where() == "scene Map | windows: "));
			Assert.Equal(4, root.DataSaver.GetInt(App.Ui.RCUiConfig.DataKey.SeenInboxMsg));
		}
	}
}
