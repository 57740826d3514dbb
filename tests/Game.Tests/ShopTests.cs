using Xunit;

namespace Game.Tests
{
	/// <summary>The Shop tab (ShopContent) as the player reaches it from the main frame's buttons.</summary>
	public class ShopTests
	{
		[Fact]
		public void ShopTabShowsTheChestCoinsAndGemsCategories()
		{
			GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			var panel = "SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/scrollPanel/shopContentPanel/";
			Assert.True(GameRun.Run(() => Player.Host.Find(panel + "GemsShopCategory") != null));
			Assert.NotNull(Player.Host.Find(panel + "ChestShopCategory"));
			Assert.NotNull(Player.Host.Find(panel + "CoinsShopCategory"));
		}

		[Fact]
		public void CoinsAreBoughtWithGemsAfterTheQuestionIsConfirmed()
		{
			var root = GameRun.Boot();
			Assert.True(GameRun.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map"));
			Assert.True(Player.Host.Tap("SceneCanvas/MiddlePanel/MainFrame/Buttons/Shop"));
			var item = "SceneCanvas/MiddlePanel/MainFrame/Content/ShopContent/scrollPanel/shopContentPanel/CoinsShopCategory/pnlItemsGrid/coins_small/ShopItem_coins_small";
			Assert.True(GameRun.Run(() => Player.Host.Tap(item)));
			Assert.True(Player.Host.Tap("SceneCanvas/TopPanel/QuestionWindow/btnConfirm"));
			var profile = ((App.Usr.User)root.Session.User).Profile;
			Assert.True(GameRun.Run(() => profile.SoftCurrency == 600), profile.SoftCurrency.ToString());
			Assert.Equal(90, profile.HardCurrency);
		}
	}
}
