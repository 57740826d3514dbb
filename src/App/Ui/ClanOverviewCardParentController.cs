/*
 * Stores a list item's card data and caches its dynamic content as a ClanOverviewCardDynamicCntr.
 * The stored data is the object that ClanOverviewCardDynamicCntr casts in its load coroutine.
 */
using Lib.Ui;
using App.Net.Api;

namespace App.Ui
{
    public class ClanOverviewCardParentController : PanelItem
    {
        /// <summary>
        /// Bundles the overview and the context into one object, because the load coroutine
        /// receives a single data argument.
        /// </summary>
        public class ClanOverviewCardData
        {
            public ClanOverview ClanOverview;
            public UiContext Context;
        }
        private ClanOverviewCardDynamicCntr clanOverviewCardCardDynCntr;

        public void Init(ClanOverviewCardData clanOverviewCardData)
        {
            clanOverviewCardCardDynCntr = dynamicContent as ClanOverviewCardDynamicCntr;
            data = clanOverviewCardData;
        }
    }
}
