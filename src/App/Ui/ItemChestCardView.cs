/*
 * Lays out an item reward card face down. Init picks the icon and the label from the card type and
 * then hides every part except the back. RevealCard lights the glow, and TurnOverCard, driven by
 * the glow animation's event, swaps the back for the icon and the bottom strip.
 */
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ItemChestCardView : ChestCardView
    {
        public GameObject CardGlow;

        [SerializeField]
        private Text lblCount;

        [SerializeField]
        private Image imgIcon;

        [SerializeField]
        private GameObject CardBottom;

        [SerializeField]
        private Sprite sprCoin;

        [SerializeField]
        private Sprite sprGem;

        [SerializeField]
        private Sprite sprXP;

        [SerializeField]
        private Sprite sprTrophy;

        /// <summary>
        /// ARENA loads its sprite by id from "Sprites/Arenas/" and replaces the count with a
        /// localised "arena unlocked" text. The other listed types use serialized sprites and show
        /// the plain count, such as "250" for count 250. UNIT matches no branch and keeps whatever
        /// sprite the image already has.
        /// </summary>
        public void Init(string id, ChestCardController.CardType type, int count, UiContext context)
        {
            var useNativeSize = true;
            var countText = count.ToString();
            if(type == ChestCardController.CardType.ARENA)
            {
                imgIcon.sprite = context.ResourceManager.Load<Sprite>("Sprites/Arenas/" + id);
                countText = context.TextManager.GetText("STR_LANDING_ARENA") + " " + context.TextManager.GetText("STR_UNLOCKED");
            }
            else if (type == ChestCardController.CardType.SC)
            {
                imgIcon.sprite = sprCoin;
            }
            else if (type == ChestCardController.CardType.HC)
            {
                imgIcon.sprite = sprGem;
            }

            else if (type == ChestCardController.CardType.XP)
            {
                imgIcon.sprite = sprXP;
            }

            else if (type == ChestCardController.CardType.TROPHY)
            {
                imgIcon.sprite = sprTrophy;
            }

            if (useNativeSize)
            {
                // Always true here, so the image is resized to the chosen sprite's pixel size.
                imgIcon.SetNativeSize();
            }
            lblCount.text = countText;

            // Starts face down: only the back is visible until TurnOverCard runs.
            CardBack.SetActive(true);
            imgIcon.gameObject.SetActive(false);
            CardGlow.SetActive(false);
            CardBottom.SetActive(false);
        }

        public void RevealCard()
        {
            CardGlow.SetActive(true);
        }

        /// <summary>
        /// The event index is ignored; any indexed glow event flips the card.
        /// </summary>
        public void TurnOverCard(int index)
        {
            CardBack.SetActive(false);
            CardBottom.SetActive(true);
            imgIcon.gameObject.SetActive(true);
        }
    }
}
