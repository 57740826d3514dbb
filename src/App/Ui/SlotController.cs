/*
 * A card slot that reads one card: the card is the first child of a child transform named Content,
 * and the slot is free when Content has no children.
 */
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public class SlotController : Controller
    {
        public SlotView View;

        public bool IsFree => Content.childCount == 0;

        public CardController Card {
            get { return IsFree ? null : Content.GetChild(0).GetComponent<CardController>(); }
        }

        private RectTransform content;
        
        private RectTransform Content {
            get {
                // Found once by name and cached for later calls.
                if (content == null) {
                    content = transform.FindChild("Content") as RectTransform;
                }
                return content;
            }
        }
        
        public void AddCard(CardController cardController)
        {
            cardController.View.SetParent(Content);
        }

        public CardController PopCard()
        {
            // Returns null on an empty slot; otherwise the card's view is detached to the scene
            // root and the card is returned.
            CardController card = Card;
            if (card != null) {
                card.View.transform.SetParent(null);
            }
            return card;
        }
    }
}
