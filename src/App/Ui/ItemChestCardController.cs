/*
 * Reward card for resources and arenas rather than units. It always initialises the base as not
 * new and fills the view through ItemChestCardView. It hooks the glow object's animation helper:
 * the glow's indexed event turns the card face up, and the glow animation's end reports that the
 * reveal finished.
 */
using System;
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public class ItemChestCardController : ChestCardController
    {
        private ItemChestCardView view;

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<ItemChestCardView>();
        }

        public void Init(string id, CardType type, int count, Action OnCardRevealFinished = null)
        {
            // Passing false keeps the default animator, so item cards never use the new-card drop
            // sequence.
            base.Init(id, count, false);

            SetType(type);
            view.Init(id, type, count, Context);

            // The glow helper is optional; without it the card never turns over and never reports
            // the reveal finished.
            var animHelpCntr = view.CardGlow.GetComponent<AnimationHelpController>();
            if (animHelpCntr != null)
            {
                animHelpCntr.OnEventWithIndex = view.TurnOverCard;
                animHelpCntr.OnAnimEnd = OnCardRevealFinished;
            }
        }

        /// <summary>
        /// Called by the base helper's OnAnimEnd; activating the glow starts the glow animation
        /// whose events finish the reveal.
        /// </summary>
        public override void RevealCard()
        {
            view.RevealCard();
        }
    }
}
