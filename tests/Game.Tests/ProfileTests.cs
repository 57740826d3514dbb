/*
 * Exercises the player's profile and options screens on the Map: renaming, the Profile tab, promo
 * codes, social login and friends, and account recovery. Each test boots a new game and reaches
 * its screen by taps, with OpenProfile and OpenOptions as the shared ways in. Results are checked
 * in the shown text and, for the name and the recovery token, on the server's record of the
 * player.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The profile window (PlayerProfileWindow) as the player reaches it from the HUD, the Profile tab's content that holds the same profile, and the windows they open.</summary>
	public class ProfileTests
	{
		const string Window = "SceneCanvas/TopPanel/PlayerProfileWindow/";

		/// <summary>
		/// Boots, waits for the Map, then taps the HUD's profile button and waits until the window
		/// exists; on timeout the assert message is the current scene and its windows.
		/// </summary>
		static App.Root OpenProfile()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Hud/BtnProfile"));
			Assert.True(GameRun.Run(() => Player.Host.Find(Window) != null), Player.Host.Where());
			return root;
		}

		[Fact]
		public void ChangedNameIsSavedAndShownInTheProfile()
		{
			var root = OpenProfile();
			// Before any rename the name label shows the user's Id.
			Assert.Equal(root.Session.User.Id, Player.Host.Find(Window + "lblName").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap(Window + "BtnChangeName"));
			var nameWindow = "SceneCanvas/TopPanel/PlayerNameWindow/";
			Assert.True(GameRun.Run(() => Player.Host.Find(nameWindow) != null));
			Assert.True(Player.Host.Type(nameWindow + "InputNameField", "Hero_1"));
			Assert.True(Player.Host.Tap(nameWindow + "BtnContinue"));
			Assert.True(GameRun.Run(() => Player.Host.Find(nameWindow) == null), Player.Host.Describe());
			Assert.Equal("Hero_1", Player.Host.Find(Window + "lblName").GetComponent<UnityEngine.UI.Text>().text);
			// The new name must also reach the server, stored under the info nick entry of the
			// player keyed by the session's UserId.
			Assert.Equal("Hero_1", (string)GameRun.Server.PlayerOf(root.Session.UserId).Profile["info"]["nick"]);
		}

		[Fact]
		public void TheProfileTabShowsTheProfileWhoseButtonsOpenTheirWindows()
		{
			var root = GameRun.Boot();
			var log = new System.IO.StringWriter();
			UnityEngine.Debug.Output = log;
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Profile"));
			var content = "SceneCanvas/MiddlePanel/MainFrame/Content/ProfileContent/Profile/";
			Assert.Equal(root.Session.User.Id, Player.Host.Find(content + "lblName").GetComponent<UnityEngine.UI.Text>().text);
			// A new player's experience label reads 0 of 50.
			Assert.Equal("0/50", Player.Host.Find(content + "lblXP").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(Player.Host.Tap(content + "BtnChangeName"));
			Assert.True(GameRun.Run(() => root.UiManager.WindowManager.IsOpen("PlayerNameWindow")));
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void PromoCodeGivesItsRewardInTheRewardWindow()
		{
			var root = OpenProfile();
			Assert.True(Player.Host.Tap(Window + "BtnPromoCode"));
			var promo = "SceneCanvas/TopPanel/PromoCodeWindow/";
			Assert.True(GameRun.Run(() => Player.Host.Find(promo) != null));
			Assert.True(Player.Host.Type(promo + "InputAccoundID", "welcome"));
			Assert.True(Player.Host.Tap(promo + "BtnAddFriend"));
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/PromoRewardWindow") != null), Player.Host.Describe());
			// The code "welcome" raises soft currency from the boot's 500 to 600, a reward of 100.
			Assert.Equal(600, root.Session.User.SoftCurrency);
			Assert.Equal(root.Text.GetText("STR_PROMO_CODE_SUCCESS"), Player.Host.Find(promo + "lblResult").GetComponent<UnityEngine.UI.Text>().text);
		}

		static void OpenOptions()
		{
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Options"));
			// The condition never holds, so this spends the whole frame budget and lets the
			// options content settle before the tests tap it.
			GameRun.Run(() => false);
		}

		[Fact]
		public void FacebookLoginEndsUnlinkedWhenTheSdkIsNotLoggedIn()
		{
			var root = GameRun.Boot();
			OpenOptions();
			// Counts earlier social login requests so the final check proves that the refused
			// login sent none.
			int sent = GameRun.Server.Received.Count(t => t == "facebook_login");
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Content/OptionsContent/BtnFbLogin"));
			// Retried each frame until the login window has appeared and its button takes the tap.
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/FacebookLoginWindow/BtnLogin")));
			Assert.True(GameRun.Run(() => !root.UiManager.WindowManager.IsOpen("FacebookLoginWindow")), Player.Host.Where());
			Assert.Contains(SdkStandIn.SdkLog.Calls, c => c.Contains("LogInWithReadPermissions"));
			Assert.Equal(sent, GameRun.Server.Received.Count(t => t == "facebook_login"));
		}

		[Fact]
		public void FacebookFriendsOfAnUnlinkedPlayerAskForALoginThatTheSdkRefuses()
		{
			var root = GameRun.Boot();
			OpenOptions();
			var windows = root.UiManager.WindowManager;
			// Opened directly rather than by a tap; for an unlinked player it first asks for a
			// login.
			windows.OpenWindow("FacebookFriendsWindow");
			Assert.True(GameRun.Run(() => Player.Host.Tap("SceneCanvas/TopPanel/FacebookLoginWindow/BtnLogin")), Player.Host.Where());
			Assert.True(GameRun.Run(() => windows.IsOpen("MessageWindow")));
			var message = windows.GetWindow("MessageWindow");
			Assert.Contains(message.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == root.Text.GetText("STR_FACEBOOK_LOGIN_REQUIRED"));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/MessageWindow/BtnOK"), Player.Host.Describe());
			// Dismissing the message also closes the friends window, since no login was gained.
			Assert.True(GameRun.Run(() => !windows.IsOpen("FacebookFriendsWindow")));
		}

		[Fact]
		public void AccountRecoveryRefusesAWrongTokenAndWithTheRightOneRestartsAsTheRecoveredUser()
		{
			var lost = GameRun.Boot();
			// The first boot makes the player to be recovered: key is its session UserId and id is
			// the User.Id typed into the form. The second boot starts a different player, who does
			// the recovering.
			string key = lost.Session.UserId, id = lost.Session.User.Id;
			var root = GameRun.Boot();
			OpenOptions();
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Content/OptionsContent/BtnRecover"));
			var window = "SceneCanvas/TopPanel/AccountRecoveryWindow/";
			Assert.True(GameRun.Run(() => Player.Host.Find(window) != null));
			Assert.True(Player.Host.Type(window + "InputIdField", id));
			Assert.True(Player.Host.Type(window + "InputTokenField", "wrong"));
			Assert.True(Player.Host.Tap(window + "BtnRecover"));
			Assert.True(GameRun.Run(() => root.UiManager.WindowManager.IsOpen("MessageWindow")));
			Assert.Contains(root.UiManager.WindowManager.GetWindow("MessageWindow").GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == root.Text.GetText("STR_ACCOUNT_RECOVERY_INCORRECT_DATA"));
			// This message window is found under TopCanvas, not under SceneCanvas/TopPanel like
			// the recovery window.
			Assert.True(Player.Host.Tap("TopCanvas/MessageWindow/BtnOK"));
			Assert.True(Player.Host.Type(window + "InputTokenField", GameRun.Server.PlayerOf(key).RecoveryToken));
			Assert.True(Player.Host.Tap(window + "BtnRecover"));
			// Success is a full restart: the boot finishes again and the live Root's session
			// belongs to the first player.
			Assert.True(GameRun.Run(() => App.Root.BootFinished && App.Root.instance.Session.UserId == key && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"), Player.Host.Where());
		}
	}
}
