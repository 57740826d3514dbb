/*
 * Plays the enemy side by picking a random available summon button and pressing it on a later Run
 * once it is available, until victory or loss sets gameOver. Runs are skipped while either
 * character lacks Health or while Paused is set.
 */
using System;
using System.Linq;
using Lib.ECS;
using App.Battle.Processors;
using UnityEngine;

namespace App.Battle.AISM
{
    public class AIRandom : GameProcessor
    {
        readonly int charId;
        readonly int opponentId;
        readonly IBattleUiModel battleModel;
        readonly ComponentLookup lookup;
        readonly BattleLogic logic;
        readonly BattleRandom rng;
        IBattleUiButtonModel selectedButton;
        bool gameOver;

        public AIRandom(BattleLogic logic, ComponentLookup lookup, BattleRandom rng) : base(lookup, Filter.CreateFilter(lookup.Character))
        {
            this.logic = logic;
            this.lookup = lookup;
            charId = logic.EnemyId;
            opponentId = logic.PlayerId;
            battleModel = logic.GetBattleModel(logic.EnemyId);
            this.rng = rng;
            logic.Events.OnLoss += OnGameOver;
            logic.Events.OnVictory += OnGameOver;
        }

        public bool Paused { get; set; }

        protected override void Run(IRunContext context)
        {
            if (!context.Manager.EntityHas(charId, Components.Health.Id) ||
                !context.Manager.EntityHas(opponentId, Components.Health.Id))
            {
                return;
            }

            if (Paused || gameOver) return;

            // A held button is pressed as soon as it is available again; until then it stays held
            // and no new pick is made.
            if (selectedButton != null && selectedButton.Available)
            {
                selectedButton.InternalUse();
                selectedButton = null;
            }

            if (selectedButton == null)
            {
                var available = battleModel.UnitButtons.FindAll(x => x.Available);
                // With no available button nothing is held, and the pick is tried again on the
                // next Run.
                if (available.Count() > 0) selectedButton = available[rng.Next(available.Count())];
            }
        }

        void OnGameOver(MissionRecord record)
        {
            gameOver = true;
        }
    }
}
