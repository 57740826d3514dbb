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
			Assert.False(root.DeepLinker.LinkTo("wth://nosuchlink?x=1"));
			Assert.Equal("PveContent", frame.MiddleContent<MainFrameMiddleController>().Name);
			Assert.True(root.DeepLinker.LinkTo("wth://openshop?category=gems"));
			Assert.Equal("ShopContent", frame.MiddleContent<MainFrameMiddleController>().Name);
		}
	}
}
