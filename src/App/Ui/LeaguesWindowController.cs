/*
 * Window that fills itself with nine league rows on Init. Each row is instantiated from
 * leagueItemPrefab, given ten display-only cards and fixed text, then parented under the view's
 * container. Closing goes through the window manager by the window's Name.
 */
using Lib.Ui;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class LeaguesWindowController : WindowController
    {
        [SerializeField] private GameObject leagueItemPrefab;

        private LeaguesWindowView view;

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<LeaguesWindowView>();
        }

        /// <summary>
        /// Each Init builds a fresh set of rows; earlier rows are not removed here.
        /// </summary>
        public override void Init(object param)
        {
            view.SetCloseButtonAction(OnCloseClick);
            LoadLeagues();
        }

        private void LoadLeagues()
        {
            var leagueItems = new List<LeagueDetailItem>(9);

            for (int i = 0; i < 9; i++)
            {
                var leagueItem = CreateLeagueItem();
                leagueItems.Add(leagueItem);

                var cards = GetCardsForLeague();
                // Row i gets number i + 1 and (i + 1) * 100 trophies, so the third row shows 3 and
                // 300. The id and name are literal strings and the image is null.
                leagueItem.Init("LeagueId", "League name", i + 1, (i + 1) * 100, null, cards);
            }

            view.AddLeagueItems(leagueItems);
        }

        private LeagueDetailItem CreateLeagueItem()
        {
            return Instantiate(leagueItemPrefab).GetComponent<LeagueDetailItem>();
        }

        private List<CardController> GetCardsForLeague()
        {
            var cards = new List<CardController>(10);
            // The prefab is loaded once and reused for all ten cards.
            var prefab = BaseCardContentLoader.LoadCardPrefab();

            for (int i = 0; i < 10; i++)
            {
                var card = BaseCardContentLoader.CreateCard(prefab);

                // Every card is filled from the same unit entry, Angela1.
                BaseCardContentLoader.FillCard(Root.Instance.Session.Data.Units["Angela1"], card, true);

                card.Init();
                // card is declared inside the loop, so each closure shows its own card's detail.
                card.SelectAction = (x) =>
                {
                    card.ShowDetail();
                };

                // Strips the card down to a display: no level, unlocked look, no upgrade button,
                // no dragging, no energy egg.
                card.View.ShowLevel(false);
                card.View.SetLocked(false);
                card.View.UpgradeBtn.gameObject.SetActive(false);
                card.SetDraggable(false);
                card.View.ShowEnergyEgg(false);

                cards.Add(card);
            }

            return cards;
        }

        private void OnCloseClick()
        {
            Root.Instance.UiManager.WindowManager.CloseWindow(Name);
        }
    }
}
