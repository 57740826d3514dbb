/*
 * One instance per spell name acts once delay has passed since the effect's StartTime. Lightning
 * and FirePillar damage the units returned for the caster's team around the target's position.
 * Healing heals the caster's side once per whole second. Invulnerability and Battlerage add a
 * status to that side. Every spell except Healing finishes when progress reaches 1.
 */
using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle.Processors.EffectLogic
{
    public class PlayerSpell : IEffectLogic
    {
        private readonly HitCalculator calculator;
        private readonly ComponentLookup lookup;
        private readonly IEffectEventForwarder broadcaster;
        private readonly int delay;
        private readonly string playerSpell;

        public PlayerSpell(IEffectEventForwarder broadcaster, HitCalculator calculator, ComponentLookup lookup, string playerSpell, int delay)
        {
            this.calculator = calculator;
            this.lookup = lookup;
            this.broadcaster = broadcaster;
            this.delay = delay;
            this.playerSpell = playerSpell;
        }

        public void Update(IRunContext context, int entity)
        {
            if (lookup.EffectProgress[entity].StartTime + this.delay < context.TotalTime)
            {
                // Broadcast happens on every update past the delay, so Healing broadcasts on each
                // update until it finishes.
                broadcaster.Broadcast(entity, lookup.Target[entity], lookup.EffectStats[entity], lookup.EffectProgress[entity]);
                // Any other name does nothing, and progress stays 0.
                if (playerSpell == "Lightning" || playerSpell == "FirePillar")
                    Nuke(context, entity);
                else if (playerSpell == "Healing")
                    Heal(context, entity);
                else if (playerSpell == "Invulnerability")
                    Buff(context, entity, UnitStatuses.Invulnerable);
                else if (playerSpell == "Battlerage")
                    Buff(context, entity, UnitStatuses.Berserk);
            }
        }

        private void Nuke(IRunContext context, int entity)
        {
            List<int> enemies = lookup.TargetMemory.GetAllTargetsFor(lookup.Team[entity], lookup.Position[lookup.Target[entity]], lookup.EffectStats[entity].Range, new FilterUnitOnly());
            for (int i = 0; i < enemies.Count; i++)
            {
                // The effect entity itself is passed as the damage source.
                calculator.DamageApplicator.ReduceHealth(context, entity, enemies[i], lookup.EffectStats[entity].Power, false);
            }
            lookup.EffectProgress.SetProgress(entity, 1);
        }

        private void Heal(IRunContext context, int entity)
        {
            //progress = the number of whole seconds passed since the spell took effect
            int progress = (context.TotalTime - (lookup.EffectProgress[entity].StartTime + delay)) / 1000;
            // E.g. StartTime 1000, delay 500, TotalTime 3700 gives (3700 - 1500) / 1000 = 2, so
            // the heal runs if progress is 2 and then moves it to 3.
            if (progress == lookup.EffectProgress[entity].Progress)
            {
                // Flipping the team makes the query return the caster's own side.
                List<int> enemies = lookup.TargetMemory.GetAllTargetsFor(Tools.FlipSide(lookup.Team[entity]), lookup.Position[lookup.Target[entity]], lookup.EffectStats[entity].Range, new FilterUnitOnly());
                for (int i = 0; i < enemies.Count; i++)
                {
                    calculator.HealApplicator.Heal(enemies[i], lookup.EffectStats[entity].Power);
                }
                lookup.EffectProgress.SetProgress(entity, lookup.EffectProgress[entity].Progress + 1);
            }  
        }

        private void Buff(IRunContext context, int entity, UnitStatuses status)
        {
            List<int> enemies = lookup.TargetMemory.GetAllTargetsFor(Tools.FlipSide(lookup.Team[entity]), lookup.Position[lookup.Target[entity]], lookup.EffectStats[entity].Range, new FilterUnitOnly());
            for (int i = 0; i < enemies.Count; i++)
            {
                // Buffed units get the status for the effect's Duration, starting at the current
                // TotalTime, with power 0.
                lookup.StatusManager.AddStatus(enemies[i], status, lookup.EffectStats[entity].Duration, context.TotalTime, 0);
            }
            lookup.EffectProgress.SetProgress(entity, 1);
        }

        public bool IsFinished(IRunContext context, int entity)
        {
            if (playerSpell == "Healing")
                return lookup.EffectProgress[entity].Progress == lookup.EffectStats[entity].Duration / 1000;
            else
                return lookup.EffectProgress[entity].Progress == 1;
        }
    }
}
