/*
 * Drives a barrel effect that hits units between the position stored in its progress at the
 * previous update and its source's current position. Each unit is damaged at most once per barrel,
 * with optional knockback and slow. The source position is then saved as the new progress. The
 * effect finishes once that stored position passes one unit beyond the opposing leader.
 */
using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle.Processors.EffectLogic
{
    public class EffectBarrelDwarf : IEffectLogic
    {
        private readonly HitCalculator calculator;
        private readonly ComponentLookup lookup;
        private readonly EntityManager manager;
        private readonly FilterCondition unitFilter;

        public EffectBarrelDwarf(string type, EntityManager manager, ComponentLookup lookup, HitCalculator calculator)
        {
            this.calculator = calculator;
            this.lookup = lookup;
            unitFilter = new FilterUnitOnly();
            this.manager = manager;
        }

        public void Update(IRunContext context, int entity)
        {
            var progress = lookup.EffectStats[entity];
            // Extras must be an EffectBarrelParams; with the as cast, any other value gives null
            // and the next access to prm throws.
            var prm      = progress.Extras as EffectBarrelParams;

            var progTime = lookup.EffectProgress[entity].Progress/1000f;
            var position = lookup.Position[prm.Source];

            // The first update only sets Started and stores a position, so sweeping begins on the
            // second update, when progress holds a real previous position.
            if (prm.Started)
            {
                var left        = progTime < position ? progTime : position;
                var right       = progTime > position ? progTime : position;
                // The swept span is widened by 0.2 on each side so units near either end are not
                // missed.
                var hitStartPos = left - 0.2f;
                var hitEndPos   = right + 0.2f;

                var units = lookup.TargetMemory.GetAllTargets(lookup.Team[entity], hitStartPos, hitEndPos, unitFilter);
                for (var i = 0; i < units.Count; i++)
                    if (!prm.AffectedUnits.Contains(units[i]))
                    {
                        // Damage equals the effect's Power.
                        calculator.DamageApplicator.ReduceHealth(context, -1, units[i], progress.Power, false);

                        if (prm.KnockbackRange > 0)
                            Knockback(context, units[i], prm.KnockbackRange);
                        if (prm.SlowDuration > 0)
                            Slow(context, units[i], prm.SlowDuration);

                        // Recorded after the effects are applied; the set is what limits each unit
                        // to one hit for the barrel's lifetime.
                        prm.AffectedUnits.Add(units[i]);
                    }
            }
            else
                prm.Started = true;
            // Stored in thousandths as int; e.g. 3.4567 is saved as 3456 and read back as 3.456.
            lookup.EffectProgress.SetProgress(entity, (int) (position*1000));
        }

        /// <summary>
        /// Skipped for units that already have a Knockback, which remains until the
        /// KnockbackProcessor's immunity period ends. Unstoppable with Power 0.5 or more also
        /// blocks it.
        /// </summary>
        private void Knockback(IRunContext context, int entity, float distance)
        {
            if (manager.EntityHas(entity, lookup.Stats.Id | lookup.Health.Id))
                if (!manager.EntityHas(entity, lookup.Knockback.Id))
                {
                    if (!manager.EntityHas(entity, lookup.StatusUnstoppable.Id) ||
                        !(lookup.StatusUnstoppable[entity].Power >= 0.5f))
                    {
                        // StartTime is what KnockbackProcessor uses to time the immunity period
                        // before removing the component.
                        lookup.Knockback.AddComponent(entity, new KnockbackComponentList.KnockbackInfo
                                                              {
                                                                  Distance = distance,
                                                                  RemainingDistance = distance,
                                                                  StartTime = context.TotalTime,
                                                              });

                        // A walking unit loses its Moving component and is sent to the idle
                        // animation, so it does not keep walking during the push.
                        if (manager.EntityHas(entity, lookup.Moving.Id))
                        {
                            lookup.Moving.RemoveComponent(entity);
                            lookup.Animation.StartStateTransition(entity, AnimationStates.ToIdle);
                        }
                    }
                }
        }

        /// <summary>
        /// Adds Slow for duration, starting at the current TotalTime, with power 0.
        /// </summary>
        private void Slow(IRunContext context, int entity, int duration)
        {
            if (manager.EntityHas(entity, lookup.Stats.Id | lookup.Health.Id))
                if (!manager.EntityHas(entity, lookup.StatusUnstoppable.Id) ||
                    !(lookup.StatusUnstoppable[entity].Power >= 0.0f))
                    lookup.StatusManager.AddStatus(entity, UnitStatuses.Slow, duration, context.TotalTime, 0f);
        }

        public bool IsFinished(IRunContext context, int entity)
        {
            // The player's team checks against the enemy leader and any other team against the
            // player leader; the barrel ends one unit past that leader's position.
            var leader = lookup.Position[lookup.Team[entity] == CombatSide.Player ? lookup.Logic.EnemyId : lookup.Logic.PlayerId];
            var progTime = lookup.EffectProgress[entity].Progress/1000f;

            // E.g. with the enemy leader at 10, a player barrel finishes once its stored position
            // exceeds 11; an enemy barrel finishes once it drops below the player leader minus 1.
            return lookup.Team[entity] == CombatSide.Player ? leader + 1 < progTime : leader - 1 > progTime;
        }

        /// <summary>
        /// Per-barrel mutable state read from EffectStats.Extras.
        /// </summary>
        public class EffectBarrelParams
        {
            public HashSet<int> AffectedUnits = new HashSet<int>();
            public float KnockbackRange;
            public int Source;
            public int SlowDuration;
            public bool Started;
        }
    }
}
