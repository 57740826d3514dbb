/*
 * Creates the shop's categories in a fixed order and adds each to the shop view: card offers (only
 * when the "card_offers" experiment passes), then chests, coins and gems. Chests and coins share
 * one prefab and ShopCategoryController, told apart by the "ChestShop" or "CoinShop" key. The
 * offers and gems controllers are kept in properties so Refresh can update them later. Load ends
 * by calling the shop's OnShopLoaded.
 */
using Lib.Res;
using UnityEngine;

namespace App.Ui
{
    /// <summary>
    /// Loads and holds all shop category controllers
    /// </summary>
    public class ShopContentLoader
    {
        /// <summary>
        /// Names given to the created category objects. ShopContentView finds a category to scroll
        /// to by these child names.
        /// </summary>
        public static string CoinsCategory = "CoinsShopCategory";
        public static string GemsCategory = "GemsShopCategory";
        public static string ChestCategory = "ChestShopCategory";
        public static string OffersCategory = "OffersShopCategory";

        /// <summary>
        /// Assigned in Load. categoryOffersCntr stays null when the experiment fails, which is why
        /// every use of it repeats the experiment check.
        /// </summary>
        public ShopGemsController categoryGemsCntr { get; private set; }
        public ShopOffersController categoryOffersCntr { get; private set; }

        public void Load(ShopContentController shop, IResourceManager res)
        {
            // Both card prefabs are loaded up front. shopItemRes is shared by the chest, coin and
            // gem categories, and the special card goes only to offers.
            GameObject shopItemRes = res.LoadPrefab("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/ShopCardItem");
            GameObject shopItemSpecialRes = res.LoadPrefab("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/ShopCardSpecialItem");

            GameObject shopCategoryItemRes = res.LoadPrefab("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/ShopCategoryItem");
            GameObject shopCategoryGemsRes = res.LoadPrefab("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/ShopCategoryGems");
            GameObject shopCategoryOffersRes = res.LoadPrefab("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/ShopCategoryOffers");

            // CARD OFFERS

            if (Root.Instance.Experimentation.Passes("card_offers"))
            {
                // The offers category is created only inside this experiment check, and Refresh
                // and RefreshSpecialPacks check the same experiment before touching it.
                var offersCategory = GameObject.Instantiate(shopCategoryOffersRes);
                offersCategory.name = ShopContentLoader.OffersCategory;

                this.categoryOffersCntr = offersCategory.GetComponent<ShopOffersController>();

                this.categoryOffersCntr.InjectUiContext(Root.Instance.UiManager.Context);
                this.categoryOffersCntr.Init(shopItemSpecialRes);

                // The order of the AddCategory calls sets the order of the categories in the
                // content panel.
                shop.ShopView.AddCategory(offersCategory);
            }
            
            // CHESTS

            var shopChestsCategory = GameObject.Instantiate(shopCategoryItemRes);

            shopChestsCategory.name = ShopContentLoader.ChestCategory;

            var shopChestsCategoryController = shopChestsCategory.GetComponent<ShopCategoryController>();
            shopChestsCategoryController.InjectUiContext(Root.Instance.UiManager.Context);
            // "ChestShop" makes the shared controller build chest cards and open the chest
            // purchase flows.
            shopChestsCategoryController.Init("ChestShop", shopItemRes);

            shop.ShopView.AddCategory(shopChestsCategory);

            // COINS

            var shopCoinsCategory = GameObject.Instantiate(shopCategoryItemRes);

            shopCoinsCategory.name = ShopContentLoader.CoinsCategory;

            var shopCoinsCategoryController = shopCoinsCategory.GetComponent<ShopCategoryController>();
            shopCoinsCategoryController.InjectUiContext(Root.Instance.UiManager.Context);
            // "CoinShop" makes the same controller type build coin cards with the coin shop title.
            shopCoinsCategoryController.Init("CoinShop", shopItemRes);

            shop.ShopView.AddCategory(shopCoinsCategory);

            // GEMS

            var gemsCategory = GameObject.Instantiate(shopCategoryGemsRes);
            gemsCategory.name = ShopContentLoader.GemsCategory;

            this.categoryGemsCntr = gemsCategory.GetComponent<ShopGemsController>();
            this.categoryGemsCntr.InjectUiContext(Root.Instance.UiManager.Context);
            // Both callbacks are assigned before Init, which starts the store item request whose
            // handlers invoke them.
            this.categoryGemsCntr.OnIAPitemsCreated = shop.OnIAPLoaded;
            this.categoryGemsCntr.OnSubscriptionPurchase = shop.SubscriptionCntr.OnSubscriptionPurchase;
            this.categoryGemsCntr.Init(shopItemRes);
            
            shop.ShopView.AddCategory(gemsCategory);

            // notify end of content creation
            shop.OnShopLoaded();
        }

        public void Refresh()
        {
            if (Root.Instance.Experimentation.Passes("card_offers"))
            {
                this.categoryOffersCntr.Refresh();
            }

            // The chest and coin categories are not refreshed here.
            this.categoryGemsCntr.Refresh();
        }

        /// <summary>
        /// Called when a special pack's offer is answered. This loader builds no pack category of
        /// its own; after a purchase the card offers are refreshed, since a pack may bring the
        /// cards their names and prices depend on.
        /// </summary>
        public void RefreshSpecialPacks(bool bought)
        {
            if (bought && Root.Instance.Experimentation.Passes("card_offers"))
            {
                this.categoryOffersCntr.Refresh();
            }
        }
    }
}
