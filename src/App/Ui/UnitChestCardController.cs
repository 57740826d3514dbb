/*
 * Reward card for a unit. Init spawns a full unit card prefab inside this chest card and moves the
 * chest card's back onto it. It then wires the reveal events: index 0 of the inner card's glow
 * helper flips the card. The finished callback goes on the glow helper for known units, or on this
 * card's own animator helper for new units. Hide blanks the inner card's details, and TurnOverCard
 * restores them at reveal time. RevealCard plays the regular or the new-card shine effect.
 */
using System;
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public class UnitChestCardController : ChestCardController
    {
        [SerializeField]
        private GameObject unitCardRes;

        private UnitChestCardView itemChestView;

        public CardController CardCntr { get; private set; }

        /// <summary>
        /// Handlers are added with "+=", so calling Init twice on the same card stacks duplicate
        /// callbacks.
        /// </summary>
        public void Init(string id, int count, CardType type, bool isNewCard, Action<int> OnCardRevealFinished = null)
        {
            base.Init(id, count, isNewCard);

            SetType(type);
            itemChestView = GetComponent<UnitChestCardView>();

            var cardGo = Instantiate(unitCardRes);
            // The spawned card loses its DragComponent, and later lines disable its button and
            // level-up fade.
            Destroy(cardGo.GetComponent<DragComponent>());

            CardCntr = cardGo.GetComponent<CardController>();
            CardCntr.Init();
            // Needs CardCntr and itemChestView set first, since it reparents the view's card back
            // under the new card.
            SetCardBackParent();

            var animHelpCntr = CardCntr.View.CardGlowGo.GetComponent<AnimationHelpController>();
            if (animHelpCntr != null)
            {
                animHelpCntr.OnEventWithIndex += TurnOverCard;
                if (!isNewCard)
                {
                    animHelpCntr.OnEventWithIndex += OnCardRevealFinished;
                }
            }

            if (isNewCard)
            {
                // "this." selects the inherited helper instead of the local variable of the same
                // name; new cards report completion from the drop animation.
                this.animHelpCntr.OnEventWithIndex += OnCardRevealFinished;
            }

            CardCntr.View.CardButton.enabled = false;
            CardCntr.CardCounterBar.CanPlayLvlUpFade = false;
            itemChestView.AddUnitCard(cardGo);
        }

        /// <summary>
        /// Hides the inner card's portrait, level bar, counter bar and energy so only the back
        /// shows; TurnOverCard reactivates these four parts.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            
            CardCntr.View.UnitPortraitImg.gameObject.SetActive(false);

            CardCntr.View.LevelBarImg.gameObject.SetActive(false);
            CardCntr.CardCounterBar.gameObject.SetActive(false);
            CardCntr.View.EnergyGo.gameObject.SetActive(false);
        }

        public override void PlayShowAnim(float startTime, System.Action<int> OnNewCardDrop = null)
        {
            if (IsNewCard)
            {
                // OnNewCardDrop is added on every call, so repeated calls add it again.
                animHelpCntr.OnEventWithIndex += OnNewCardDrop;
                StartCoroutine(ShowNew());
            }
            else
            {
                Invoke("Show", startTime);
            }
        }

        public override void RevealCard()
        {
            if (IsNewCard)
            {
                CardCntr.View.ShowNewShineEffect(true);
            }
            else
            {
                CardCntr.View.ShowCardEffect(true);
            }
        }

        public void ShowCardDetail()
        {
            CardCntr.ShowDetail("default_info");
        }

        /// <summary>
        /// Only event index 0 flips the card. The same helper's index 1 reaches the finished
        /// callback for known units, which filters on index 1 itself.
        /// </summary>
        private void TurnOverCard(int index)
        {
            if (index == 0)
            {
                if (IsNewCard)
                {
                    itemChestView.ShowNewUnitLightRays();
                }

                itemChestView.RevealCard();
                CardCntr.CardCounterBar.gameObject.SetActive(true);
                CardCntr.View.UnitPortraitImg.gameObject.SetActive(true);
                CardCntr.View.LevelBarImg.gameObject.SetActive(true);
                CardCntr.View.EnergyGo.gameObject.SetActive(true);
            }
        }

        private void SetCardBackParent()
        {
            // Puts the back under the card's first child, one slot below the last sibling. For
            // example, with 5 children after reparenting it gets index 3, so the child at index 4
            // still draws above it.
            itemChestView.CardBack.transform.SetParent(CardCntr.transform.GetChild(0));
            itemChestView.CardBack.transform.localScale = Vector3.one;
            itemChestView.CardBack.transform.localPosition = Vector3.zero;
            itemChestView.CardBack.transform.SetSiblingIndex(CardCntr.transform.GetChild(0).childCount - 2);
        }
    }
}
