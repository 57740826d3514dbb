/*
 * Pushes knocked-back units over a duration of a base time plus a per-distance time. Enemies move
 * toward positive positions and other sides toward negative ones. Each step is clamped to the
 * remaining distance and passed through the movement restriction. Once the distance is used up,
 * the component stays through an immunity period after the move ends, which keeps a new knockback
 * from being added, and is then removed.
 */
using App.Battle.Components;
using Lib.ECS;
using Math = System.Math;

namespace App.Battle.Processors
{
    public class KnockbackProcessor : GameProcessor
    {
        private readonly MovingProcessor moving;
        private readonly GlobalBattleParams battleParams;

        public KnockbackProcessor(ComponentLookup lookup, MovingProcessor moving, GlobalBattleParams battleParams)
            : base(lookup, Filter.CreateFilter(lookup.Knockback))
        {
            this.moving = moving;
            this.battleParams = battleParams;
        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;
            
            for (var i = 0; i < context.Manager.FilteredCount; i++)
            {
                var ent = entities[i];
                var knockback = Components.Knockback[ent];
                var overalDurationMs = (int) GetMovementDuration(knockback);

                if (Components.Knockback[ent].RemainingDistance > 0)
                {
                    // E.g. base 200, 100 per distance and Distance 2 give 400; a 16-unit frame
                    // then moves 0.08.
                    var deltaPosition = ((float) context.FrameTime/overalDurationMs)*knockback.Distance;
                    if (deltaPosition > knockback.RemainingDistance)
                        deltaPosition = knockback.RemainingDistance;

                    if (Components.Team[ent] == CombatSide.Enemy)
                        Components.Position[ent] += deltaPosition;
                    else
                        Components.Position[ent] -= deltaPosition;

                    knockback.RemainingDistance -= deltaPosition;

                    // Applied after every step so a pushed unit cannot leave the allowed range.
                    moving.RestrictUnitMovement(ent, context);
                }
                else
                {
                    // E.g. StartTime 1000, duration 400 and immunity 500 remove the component at
                    // TotalTime 1900.
                    if (context.TotalTime >= knockback.StartTime + overalDurationMs + battleParams.KnockbackImmunityPeriod)
                    {
                        Components.Knockback.RemoveComponent(ent);
                    }
                }
            }
        }

        public float GetMovementDuration(KnockbackComponentList.KnockbackInfo knockback)
        {
            // Absolute distance, so a negative Distance gives the same duration.
            return battleParams.KnockbackBaseDuration + battleParams.KnockbackDurationPerDistance*Math.Abs(knockback.Distance);
        }
    }
}
