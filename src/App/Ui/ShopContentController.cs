/*
 * Runs the shop section of the main frame. It starts loading the content, tracks two readiness
 * flags and applies one pending scroll request once the layout can take it. Load creates the
 * ShopContentLoader, which builds every category and calls OnShopLoaded; the gems category later
 * calls OnIAPLoaded. SetScrollToCategory and SetScrollOffset only record a request. Update passes
 * the request to ShopView.ScrollContent and clears it once that call reports a scroll.
 */
using Lib.Anal;
using UnityEngine;

namespace App.Ui
{
    public class ShopContentController : Lib.Ui.MainFrameMiddleController
    {
        public GemsSubscriptionController SubscriptionCntr;

        private ShopContentLoader contentLoader;
        
        /// <summary>
        /// -1 means no offset is pending. Any other value is a normalized vertical position, and it
        /// takes precedence over scrollCategory in ScrollContent.
        /// </summary>
        private float scrollOffset = -1f;
        /// <summary>
        /// An empty string means no category scroll is pending.
        /// </summary>
        private string scrollCategory = string.Empty;
        
        public ShopContentView ShopView { get; private set; }
        public bool ShopLoaded { get; private set; }
        public bool IAPLoaded { get; private set; }

        public override void Load()
        {
            // Both flags are reset so a pending scroll waits for this load instead of an earlier
            // one.
            ShopLoaded = false;
            IAPLoaded = false;

            this.ShopView = this.View as ShopContentView;

            this.contentLoader = new ShopContentLoader();
            this.SubscriptionCntr.InjectUiContext(this.Context);
            // The subscription controller shares the same loader instance that builds the
            // categories below.
            this.SubscriptionCntr.Init(this.contentLoader);

            AnalyticsManager.Instance.Track("shop_opened");

            // Builds the categories and calls OnShopLoaded at its end. IAPLoaded is set later,
            // when the gems category answers through its callback.
            this.contentLoader.Load(this, this.Context.ResourceManager);
        }

        /// <summary>
        /// Sets category-scrolling to this category
        /// </summary>
        public void SetScrollToCategory(string name)
        {
            scrollCategory = name;
        }

        /// <summary>
        /// Sets shop panel vertical position
        /// </summary>
        public void SetScrollOffset(float offset)
        {
            scrollOffset = offset;
        }

        public override void Refresh()
        {
            AnalyticsManager.Instance.Track("shop_opened");
            this.SubscriptionCntr.Refresh();
            // Refresh rebuilds no categories. The loader refreshes only the offers and gems
            // categories.
            this.contentLoader.Refresh();
        }

        public void OnIAPLoaded()
        {
            // Also reached when the store item request fails, because the gems controller fires
            // the same callback on error, so pending scrolls are not held forever.
            IAPLoaded = true;
            this.SubscriptionCntr.OnIAPLoaded();
        }

        public void OnShopLoaded()
        {
            ShopLoaded = true;
            new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.MainFrameSectionLoaded, RCMainFrameHandler.BTN_SHOP, null).Send();
        }

        void Update()
        {
            if (scrollOffset != -1f || !string.IsNullOrEmpty(scrollCategory))
            {
                // Scrolling waits for both the gem items and the shop content to load, since the
                // layout is incomplete before then, and also while the "ShopFreeItems" tutorial part
                // runs, and not while the view holds its position.
                if (IAPLoaded && ShopLoaded && Root.Instance.UiManager.Tutorial.GetActualTutorialStep() != "ShopFreeItems" && !this.ShopView.HoldScrollPos)
                {
                    bool scrollPerformed = this.ShopView.ScrollContent(scrollOffset, scrollCategory);

                    if (scrollPerformed)
                    {
                        // A request is cleared only when the view reports a scroll. A category not
                        // yet found is retried on the next frame.
                        scrollOffset = -1f;
                        scrollCategory = string.Empty;
                    }
                }
            }
        }
    }
}
