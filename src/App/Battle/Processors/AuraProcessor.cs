/*
 * Each run rebuilds the aura fields of both sides from the entities in the Aura filter, then
 * switches aura-granted statuses on or off for every unit of each side. Fire and healing auras act
 * at once through the hit calculator. Pulsing auras run the OnAuraPulse skill event. Every other
 * aura registers its status over a position range in the evaluator of the side it affects.
 * Evaluators are kept across runs and reset at the start of each one, and all registration must
 * finish before Preprocess and the sweep along each side's sorted positions.
 */
using System;
using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle.Processors
{
    public class AuraProcessor : GameProcessor
    {
        private readonly ComponentLookup lookup;
        private readonly HitCalculator hitCalculator;
        private readonly SkillLogic skillLogic;
        /// <summary>
        /// Keyed by the side that receives the statuses, not the side that owns the aura, so one
        /// evaluator holds every field that can touch that side's units.
        /// </summary>
        private readonly Dictionary<CombatSide, AuraEvaluator> auraEvaluators;

        public AuraProcessor(ComponentLookup lookup, HitCalculator hitCalculator, SkillLogic skillLogic)
            : base(lookup, Filter.CreateFilter(lookup.Aura))
        {
            this.lookup = lookup;
            this.hitCalculator = hitCalculator;
            this.skillLogic = skillLogic;

            this.auraEvaluators = new Dictionary<CombatSide, AuraEvaluator>
                                 {
                                     {CombatSide.Enemy, new AuraEvaluator(lookup)},
                                     {CombatSide.Player, new AuraEvaluator(lookup)},
                                 };
        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;

            // Clears last run's fields; without this, auras that ended or moved would keep
            // covering their old ranges.
            auraEvaluators[CombatSide.Enemy].Reset();
            auraEvaluators[CombatSide.Player].Reset();
            for (int i = 0; i < context.Manager.FilteredCount; i++)
            {
                var entity = entities[i];

                if (!context.Manager.EntityHas(entity, lookup.Aura.Id))
                    continue;

                for (var j = 0; j < lookup.Aura[entity].Count; j++)
                {
                    var aura = lookup.Aura[entity][j];

                    switch (aura.AuraType)
                    {
                        case AuraTypes.FireAura:
                            // Damage covers Position - Range to Position + Range and equals the
                            // owner's Attack times Power, truncated to int; e.g. Attack 40, Power
                            // 0.25 deals 10 on every run.
                            hitCalculator.HitInArea(context, entity, lookup.Position[entity] - aura.Range,
                                                    lookup.Position[entity] + aura.Range,
                                                    (int) (lookup.Stats[entity].Attack*aura.Power));
                            break;

                        case AuraTypes.HealingAura:
                            // The heal amount uses the same Attack * Power truncation, centred on
                            // the owner with the aura's range.
                            hitCalculator.SplashHeal(context, lookup.Team[entity], entity, lookup.Position[entity], aura.Range, (int) (lookup.Stats[entity].Attack * aura.Power), true);
                            break;

                        case AuraTypes.CustomPulsingAura:
                            // The skill context is disposed by the using block once evaluation
                            // ends, even if Evaluate throws.
                            var skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnAuraPulse, entity, -1,
                                                                                context);
                            using (skillContext)
                            {
                                skillLogic.Evaluate(skillContext);
                                if (skillContext.Interrupting)
                                    break;
                            }

                            break;
                        default:
                            // Hostile statuses go to the owner's opposite side and friendly ones
                            // to the owner's own side; e.g. a hostile aura owned by Player is
                            // added to the Enemy evaluator.
                            var targetSide = StatusManager.IsStatusHostile(aura.Status)
                                                 ? Tools.FlipSide(lookup.Team[entity])
                                                 : lookup.Team[entity];
                            auraEvaluators[targetSide].AddAuraField(aura.Status,
                                                                    lookup.Position[entity] - aura.Range,
                                                                    lookup.Position[entity] + aura.Range);
                            break;
                    }
                }
            }

            // Preprocess runs only after every field of this run is added, before any MoveTo
            // query.
            auraEvaluators[CombatSide.Player].Preprocess();
            auraEvaluators[CombatSide.Enemy].Preprocess();

            // Each evaluator is paired with the sorted positions of the same side it was filled
            // for.
            PassOverSide(context, auraEvaluators[CombatSide.Player], lookup.TargetMemory.PlayerSortedPositions,
                         lookup.TargetMemory.PlayerCount);
            PassOverSide(context, auraEvaluators[CombatSide.Enemy], lookup.TargetMemory.EnemySortedPositions,
                         lookup.TargetMemory.EnemyCount);
        }

        /// <summary>
        /// Moves the evaluator through the positions in array order and reads States, indexed by
        /// the UnitStatuses value, at each one. A status is on when at least one field covers the
        /// position and the unit still has Health. Units with Stats but no Health get every aura
        /// status switched off, and units without Stats are skipped.
        /// </summary>
        private void PassOverSide(IRunContext context, AuraEvaluator evaluator, UnitPosition[] positions, int posCount)
        {
            for (int i = 0; i < posCount; i++)
            {
                evaluator.MoveTo(positions[i].Position);

                //start with one as zero is always false because there's no ZeroStatus
                for (int j = 1; j < evaluator.States.Count; j++)
                {
                    // Checked per status, so a unit without Stats is left untouched for every
                    // status index.
                    if (context.Manager.EntityHas(positions[i].Id, lookup.Stats.Id))
                    {
                        // The loop index doubles as the status value, so States must be laid out
                        // in UnitStatuses order.
                        lookup.StatusManager.ToggleAuraStatus(positions[i].Id, (UnitStatuses) j,
                                                              evaluator.States[j] > 0 &&
                                                              context.Manager.EntityHas(positions[i].Id,
                                                                                        lookup.Health.Id));
                    }
                }
            }
        }
    }
}
