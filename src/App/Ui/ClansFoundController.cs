/*
 * Lists clan search results. Init takes the List<ClanOverview> returned by the find request and
 * creates one card item per clan, giving each a data object with the clan and the UI context. It
 * adds every item to the scroll view and initialises the scroll view only after all items are in.
 */
using Lib.Ui;
using System.Collections.Generic;
using UnityEngine;
using App.Net.Api;

namespace App.Ui
{
    public class ClansFoundController : WindowController
    {
        private List<ClanOverview> clans;
        [SerializeField]
        private GameObject clanOverviewCardParentRes;
        private List<ClanOverviewCardParentController> clanCntrs;

        private ClansFoundView clansFoundView;

        protected override void Awake()
        {
            base.Awake();
            clansFoundView = GetComponent<ClansFoundView>();
            clanCntrs = new List<ClanOverviewCardParentController>();
        }


        public override void Init(object param)
        {
            // This is a direct cast, so the parameter must be a List<ClanOverview>; an empty list
            // leaves the scroll view empty.
            clans = (List<ClanOverview>)param;
            clansFoundView.Init();

            clansFoundView.BtnBack.BackKeyClick = true;
            clansFoundView.BtnBack.InjectUiContext(Context);
            clansFoundView.BtnBack.onClick.AddListener(() =>
                {
                    Context.WindowManager.CloseWindow(Name);
                });

            foreach( var clanOverview in clans)
            {
                GameObject item = Instantiate(clanOverviewCardParentRes);
                item.name = clanOverview.Name;
                ClanOverviewCardParentController cntr = item.GetComponent<ClanOverviewCardParentController>();
                cntr.InjectUiContext(Context);
                // Each item gets its own data object, from which ClanOverviewCardDynamicCntr later
                // builds the visible card.
                cntr.Init(new ClanOverviewCardParentController.ClanOverviewCardData{ClanOverview = clanOverview, Context = Context});
                clansFoundView.ClansScrollView.AddItem(item);
                clanCntrs.Add(cntr);
            }

            clansFoundView.ClansScrollView.Init();
        }
    }
}
