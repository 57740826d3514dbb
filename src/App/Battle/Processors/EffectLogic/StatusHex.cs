/*
 * Applies a status once to every targettable entity with Stats and Health whose team differs from
 * the source effect's team. It finishes after duration has passed since the effect's StartTime.
 * Progress goes from 0 (not yet applied) to 1 (applied) to 2 (finished). A per-side flag records
 * whether this instance's status is currently active for that side.
 */
using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle.Processors.EffectLogic
{
    public class StatusHex : IEffectLogic
    {
        private readonly ComponentLookup lookup;
        private readonly UnitStatuses status;
        private readonly int duration;
        private readonly float power;
        /// <summary>
        /// The latest TotalTime seen by Update.
        /// </summary>
        private int totalTime;

        /// <summary>
        /// Shared by every effect entity handled by this instance, keyed by the source's side.
        /// </summary>
        private readonly Dictionary<CombatSide, bool> statusActive = new Dictionary<CombatSide, bool>();

        public StatusHex(ComponentLookup lookup, UnitStatuses status, int duration, float power = 0f)
        {
            this.lookup = lookup;
            this.status = status;
            this.duration = duration;
            this.power = power;

            this.statusActive[CombatSide.Enemy] = false;
            this.statusActive[CombatSide.Neutral] = false;
            this.statusActive[CombatSide.Player] = false;
        }

        public void Update(IRunContext context, int sourceEntity)
        {
            this.totalTime = context.TotalTime;

            // Progress 0 lets the application run only on the first update.
            if (lookup.EffectProgress[sourceEntity].Progress == 0)
            {
                // Walks matching entities from -1 until GetNextEntity returns -1.
                var current = context.Manager.GetNextEntity(-1, lookup.Stats.Id | lookup.Health.Id);
                while (current != -1)
                {
                    // Any team other than the source's counts, so Neutral units are hit by Player
                    // or Enemy hexes.
                    if (lookup.Team[sourceEntity] != lookup.Team[current] && lookup.Stats[current].Targettable)
                    {
                        lookup.StatusManager.AddStatus(current, this.status, duration, context.TotalTime, power);
                    }

                    current = context.Manager.GetNextEntity(current, lookup.Stats.Id | lookup.Health.Id);
                }

                statusActive[lookup.Team[sourceEntity]] = true;
                lookup.EffectProgress.SetProgress(sourceEntity, 1);
            }

            // Checked in the same call as the application, so an already elapsed duration applies
            // and finishes at once.
            if (lookup.EffectProgress[sourceEntity].StartTime + duration < context.TotalTime)
            {
                statusActive[lookup.Team[sourceEntity]] = false;
                lookup.EffectProgress.SetProgress(sourceEntity, 2);
            }
        }

        public bool IsFinished(IRunContext context, int entity)
        {
            return lookup.EffectProgress[entity].Progress == 2;
        }

        public void AddStatusToNewUnit(int entityId)
        {

        }
    }
}
