/*
 * One row of the leagues list. Init writes the league's number, name, trophy count and image,
 * reparents the given cards under cardTransform at cardScale, and wires the info button to open
 * the chest drops window for that league. The row keeps the cards and destroys them together with
 * itself.
 */
using Lib.Ui.Comp;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class LeagueDetailItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI leagueNumber;
        [SerializeField] private TextMeshProUGUI leagueName;
        [SerializeField] private TextMeshProUGUI trophies;
        [SerializeField] private Image leagueImage;
        [SerializeField] private Transform cardTransform;
        [SerializeField] private CButton infoButton;

        [SerializeField] private float cardScale = 1f;

        private List<CardController> cards;
        private string leagueId;

        public void Init(string leagueId, string leagueName, int leagueNumber, int trophies, Sprite leagueImage, List<CardController> cards)
        {
            this.leagueId = leagueId;

            this.leagueName.text = leagueName;
            this.leagueNumber.text = Root.Instance.Text.GetText("STR_LEAGUE") + " " + leagueNumber;
            // The count and the localized label are joined with no space between them.
            this.trophies.text = trophies + Root.Instance.Text.GetText("STR_TROPHIES");
            this.leagueImage.sprite = leagueImage;

            AddCards(cards);

            // Listeners are cleared first so a second Init does not open the window twice.
            infoButton.onClick.RemoveAllListeners();
            infoButton.onClick.AddListener(OnInfoButtonClick);
        }

        private void AddCards(List<CardController> cards)
        {
            this.cards = cards;

            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].transform.SetParent(cardTransform);
                // Only the x and y axes use cardScale; z stays 1.
                cards[i].transform.localScale = new Vector3(cardScale, cardScale, 1);
            }
        }

        private void OnInfoButtonClick()
        {
            // Passes the displayed league label text, not the bare number.
            Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.ChestDropsWindow, new ChestDropsWindowController.ChestDropsData()
            { 
                LeagueId = leagueId,
                LeagueNumber = leagueNumber.text
            });
        }

        private void OnDestroy()
        {
            // Init must have run first, since cards is only assigned there.
            cards.ForEach(x => x.Destroy());
        }
    }
}
