/*
 * Handles a single meteor strike. Once Duration has passed since StartTime, it broadcasts, damages
 * every entity within Range of its position on any side, and sets progress to 1. A progress of 1
 * makes EffectProgressProcessor delete it.
 */
using System.Collections.Generic;
using App.Battle.Components;
using Lib.ECS;

namespace App.Battle.Processors.EffectLogic
{
    public class MeteorStormStrike : IEffectLogic
    {
        private readonly HitCalculator calculator;
        private readonly ComponentLookup lookup;
        private readonly IEffectEventForwarder broadcaster;

        public MeteorStormStrike(IEffectEventForwarder broadcaster, HitCalculator calculator, ComponentLookup lookup)
        {
            this.calculator = calculator;
            this.lookup = lookup;
            this.broadcaster = broadcaster;
        }

        public void Update(IRunContext context, int entity)
        {
            if (lookup.EffectProgress[entity].StartTime + lookup.EffectStats[entity].Duration < context.TotalTime)
            {
                // Reads Target, so the effect entity needs a Target component.
                broadcaster.Broadcast(entity, lookup.Target[entity], lookup.EffectStats[entity], lookup.EffectProgress[entity]);
                Nuke(context, entity);
            }         
        }

        private void Nuke(IRunContext context, int entity)
        {
            // A null filter is passed, so no unit-only filter is applied.
            List<int> allUnits= lookup.TargetMemory.GetAllTargets(lookup.Position[entity] - lookup.EffectStats[entity].Range, lookup.Position[entity] + lookup.EffectStats[entity].Range, null);
            for (int i = 0; i < allUnits.Count; i++)
            {
                // Damage equals the effect's Power.
                calculator.DamageApplicator.ReduceHealth(context, -1, allUnits[i], lookup.EffectStats[entity].Power, false);
            }
            // Progress 1 is the completion flag that IsFinished checks.
            lookup.EffectProgress.SetProgress(entity, 1);
        }

        public bool IsFinished(IRunContext context, int entity)
        {
            return lookup.EffectProgress[entity].Progress == 1;
        }
    }
}
