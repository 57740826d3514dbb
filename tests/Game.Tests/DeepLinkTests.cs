/*
 * Passes deep links to Root.DeepLinker after boot and checks which content or window the main
 * frame shows. LinkTo returns false for a link it has no command for and leaves the tab as it was.
 * The inbox fact seeds a new player's profile through the server's EditNewPlayer hook and clears
 * the hook in a finally block, so later boots get a plain player.
 */
using Lib.Ui;
using Xunit;

namespace Game.Tests
{
	/// <summary>Deep links as Root joins them: Root.DeepLinker with AppDeepLinkDefs' commands.</summary>
	public class DeepLinkTests
	{
		[Fact]
		public void ShopLinkOpensTheShopTabAndAnUnknownLinkIsIgnored()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => root.UiManager.CurrentScene() == "Map"));
			var frame = root.UiManager.GetController<MainFrameController>();
			// An unknown command is refused, and the map stays on its default PveContent tab.
			Assert.False(root.DeepLinker.LinkTo("wth://nosuchlink?x=1"));
			Assert.Equal("PveContent", frame.MiddleContent<MainFrameMiddleController>().Name);
			// The shop link with a gems category is taken and switches the middle content to
			// ShopContent.
			Assert.True(root.DeepLinker.LinkTo("wth://openshop?category=gems"));
			Assert.Equal("ShopContent", frame.MiddleContent<MainFrameMiddleController>().Name);
		}

		[Fact]
		public void HeroDetailLinkOpensTheCardInfoWindowWithTheUnitsStatsAndItsUpgradeRunsToItsEnd()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => root.UiManager.CurrentScene() == "Map"));
			var log = new System.IO.StringWriter();
			UnityEngine.Debug.Output = log;
			// The HeroId parameter selects the card whose info window opens, here the Knight.
			Assert.True(root.DeepLinker.LinkTo("wth://openherodetail?HeroId=Knight"));
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: CardInfoWindow"));
			Assert.Equal(root.Text.GetText("STR_VILLAGERS"), Player.Host.Find("SceneCanvas/TopPanel/CardInfoWindow/Stats/Faction/UpgradedText/Value").GetComponent<TMPro.TMP_Text>().text);
			Assert.Equal(root.Text.GetText("STR_SPEED_NORMAL"), Player.Host.Find("SceneCanvas/TopPanel/CardInfoWindow/Stats/MovementSpeed/UpgradedText/Value").GetComponent<TMPro.TMP_Text>().text);
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/CardInfoWindow/BtnUpgrade_Knight"));
			var close = Player.Host.Find("SceneCanvas/TopPanel/CardInfoWindow/closeButton").GetComponent<Lib.Ui.Comp.CButton>();
			// Waits for the server's level-up and for the close button to become enabled again,
			// which shows that the upgrade sequence has run to its end.
			Assert.True(GameRun.Run(() => root.Session.User.Cards["Knight"].Level == 2 && close.Enabled));
			// The perk effect objects made during the upgrade are all gone once it finishes.
			Assert.True(GameRun.Run(() => Player.Host.Find("SceneCanvas/TopPanel/CardInfoWindow/Perks/Scroll/Content/PerkAddEffect(Clone)") == null));
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void AnInboxMessagesLinkOpensOnItsOk()
		{
			// Seeds the new player's inbox with one message whose payload carries a shop link, of
			// the type that opens on boot.
			GameRun.Server.EditNewPlayer = p => p["userProfile"]["inbox"] = Newtonsoft.Json.Linq.JObject.Parse(
				"{lastId: 1, messages: {'1': {inboxId: 1, type: 3, actionsTaken: 0, payload: {text: 'Coins on sale', url: 'wth://openshop?category=coins'}}}}");
			App.Root root;
			// The hook is cleared even if boot throws, so no other test gets this inbox.
			try { root = GameRun.Boot(); }
			finally { GameRun.Server.EditNewPlayer = null; }
			Assert.True(GameRun.Run(() => Player.Host.Where() == "scene Map | windows: InboxMessageWindow"));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/InboxMessageWindow/btnOK"));
			// Tapping OK follows the message's link and ends on the shop tab.
			Assert.Equal("ShopContent", root.UiManager.GetController<MainFrameController>().MiddleContent<MainFrameMiddleController>().Name);
		}
	}
}
