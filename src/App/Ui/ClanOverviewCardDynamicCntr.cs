/*
 * Builds the real clan card inside a dynamic panel slot when the load coroutine runs. The data
 * argument is cast to the ClanOverviewCardData that the parent item stores, which carries the clan
 * overview and the UI context the card needs.
 */
using System.Collections;
using Lib.Ui;
using UnityEngine;
using App.Net.Api;

namespace App.Ui
{
    public class ClanOverviewCardDynamicCntr : PanelDynamicContent
    {
        [SerializeField]
        private GameObject clanOverviewCardRes;

        public ClanOverviewCardController ClanOverviewCardCntr{ get; private set; }

        protected override IEnumerator LoadCoroutine(object data)
        {
            // The child count check means a card is built only into an empty slot, so later loads
            // leave an existing card alone.
            if (transform.childCount == 0) 
            {
                var clanData = data as ClanOverviewCardParentController.ClanOverviewCardData;
                GameObject clanItem = Instantiate(clanOverviewCardRes);
                clanItem.name = "ClanOverviewCard_" + clanData.ClanOverview.Name;
                var clanOverviewCardController = clanItem.GetComponent<ClanOverviewCardController>();
				clanOverviewCardController.InjectUiContext(clanData.Context);
                clanOverviewCardController.Init(clanData.ClanOverview);
                RectTransform itemRT = clanOverviewCardController.GetComponent<RectTransform>();
                itemRT.SetParent(transform);
                itemRT.localScale = Vector3.one;
                // Zero offsets put the card's edges exactly on its anchors inside this slot.
                itemRT.offsetMin = Vector2.zero;
                itemRT.offsetMax = Vector2.zero;
            }
			yield return null;
        }
    }
}
