/*
 * Turns battle events into animation changes. The constructor subscribes to kill and stun events
 * from the damage applicator, to move and attack events from range checks and to removal of the
 * Stunned component; each of these only starts a state transition. Run then visits every entity
 * with an Animation component, pushes any pending state to its Visual and finishes the transition.
 * A change is therefore shown the next time Run executes.
 */
using Lib.ECS;
using App.Battle.Components;

namespace App.Battle.Processors
{
    public class AnimationProcessor : GameProcessor
    {
        public AnimationProcessor(ComponentLookup lookup, HitCalculator calculator, RangeCheckProcessor rangeCheck)
            : base(lookup, Filter.CreateFilter(lookup.Animation))
        {
            calculator.DamageApplicator.OnKilled += OnKilled;
            calculator.DamageApplicator.OnStunned += OnStunned;
            rangeCheck.OnMove += OnMove;
            rangeCheck.OnAttack += OnAttack;
            lookup.Stunned.OnRemoved += OnRecovered;
        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;
            for (int i = 0; i < context.Manager.FilteredCount; i++)
            {
                var e = entities[i];

                var state = Components.Animation[e].ChangedState;
                // None means no transition is pending, so the visual is left untouched.
                if (state != AnimationStates.None)
                {
                    Components.Visual[e].SetAnimationState(state);
                    Components.Animation.FinishStateTransition(e);
                }
            }
        }

        public void OnSpecial(int entity)
        {
            Components.Animation.StartStateTransition(entity, AnimationStates.ToSpecial);
        }

        private void OnKilled(int entity)
        {
            Components.Animation.StartStateTransition(entity, AnimationStates.ToDying);
        }

        private void OnStunned(int entity)
        {
            Components.Animation.StartStateTransition(entity, AnimationStates.ToStunned);
        }

        private void OnMove(int entity)
        {
            Components.Animation.StartStateTransition(entity, AnimationStates.ToRunning);
        }

        private void OnAttack(int entity)
        {
            Components.Animation.StartStateTransition(entity, AnimationStates.ToAttacking);
        }

        /// <summary>
        /// Stun removal returns to idle only for entities that still have Health; others keep their
        /// current animation.
        /// </summary>
        private void OnRecovered(int entity)
        {
            if (Components.Manager.EntityHas(entity, Components.Health.Id))
            {
                Components.Animation.StartStateTransition(entity, AnimationStates.ToIdle);
            }
        }
    }
}
