/*
 * Holds one inventory card in a pooled UI slot, with an optional "in use" placeholder card and an
 * in-use label. AddInUseCard installs the placeholder. AddCard replaces it with a real card and
 * hides the label. RemoveCard detaches the card and shows the label again. Reset returns the slot
 * to its empty pooled state.
 */
using Lib.Res;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class InventorySlot : PoolableGameObject
    {
        public CardController Card;
        public CardController InUseCard;

        public string Id { get; set; }

        [SerializeField] private Text inUseText;

        private const string InUseCardPrefix = "InUse_";

        /// <summary>
        /// The placeholder is named from the slot Id and made the first sibling, so it sits behind
        /// later children in the UI draw order.
        /// </summary>
        public void AddInUseCard(CardController inUseCard) {
            inUseCard.name = InUseCardPrefix + Id;
            inUseCard.View.SetParent(this.transform);
            inUseCard.transform.SetAsFirstSibling();
            InUseCard = inUseCard;
        }

        /// <summary>
        /// The placeholder is read before the new card is parented, then destroyed, so the slot
        /// holds only the real card.
        /// </summary>
        public void AddCard(CardController card)
        {
            var matchingInUseCard = GetInUseCard();
            ShowInUseText(false);
            Card = card;
            card.View.SetParent(this.transform);
            if (matchingInUseCard != null) {
                matchingInUseCard.Destroy();
                InUseCard = null;
            }
        }

        /// <summary>
        /// The card is unparented rather than destroyed, and the label is shown so the empty slot
        /// reads as in use.
        /// </summary>
        public void RemoveCard(CardController card)
        {
            ShowInUseText(true);
            Card = null;
            card.transform.SetParent(null);
        }

        public CardController GetInUseCard() {
            return InUseCard;
        }

        public void ShowInUseText(bool show)
        {
            inUseText.enabled = show;
        }

        /// <summary>
        /// Runs when the slot goes back to the pool. It destroys any placeholder and clears both
        /// card references.
        /// </summary>
        public override void Reset()
        {
            var matchingInUseCard = GetInUseCard();
            if (matchingInUseCard != null) {
                matchingInUseCard.Destroy();
            }

            InUseCard = null;
            ShowInUseText(true);
            Card = null;
        }

    }
}
