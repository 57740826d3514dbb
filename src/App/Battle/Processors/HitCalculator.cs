/*
 * Resolves attacks into damage through the DamageApplicator and area heals through the
 * HealApplicator. Area targets come from ITargetMemory, with ranges built from logic positions.
 * Before each damaged target is hit, the OnHitting skills are evaluated for that attacker and
 * target pair, and an interrupting result cancels damage to that target only. OnHit and
 * OnSplashHit are raised for the presentation layer, which EventReporter converts into visual
 * events.
 */
using System;
using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle.Processors {
    public class HitCalculator {
        private readonly ComponentLookup lookup;
        private readonly SkillLogic skillLogic;
        private readonly ITargetMemory targets;

        public DamageApplicator DamageApplicator { get; private set; }
        public HealApplicator HealApplicator { get; private set; }

        public event Action<int, int> OnHit;
        public event Action<int, float> OnSplashHit;

        public HitCalculator(ComponentLookup lookup, SkillLogic skillLogic,
            DamageApplicator damageApplicator, HealApplicator healApplicator,
            ITargetMemory targets, int capacity) {
            this.lookup = lookup;
            DamageApplicator = damageApplicator;
            HealApplicator = healApplicator;
            this.skillLogic = skillLogic;
            this.targets = targets;
        }

        /// <summary>
        /// Damages everything within a fixed 5 logic units of the target's position for the
        /// effect's Power. It uses the effect entity's team as the side, -1 as the attacker, and
        /// excludes characters.
        /// </summary>
        public void EffectHit(IRunContext context, int effect, int target, float aimSpot) {
            EffectStats stats = lookup.EffectStats[effect];
            SplashHit(context, lookup.Team[effect], -1, target, 5f, stats.Power, true);
        }

        public void HitInArea(IRunContext context, int attacker, float left, float right) {
            HitInArea(context, attacker, left, right, lookup.Stats[attacker].Attack);
        }

        /// <summary>
        /// Orders the bounds so that left is not greater than right; a call with 8 and 3 searches
        /// the range 3 to 8.
        /// </summary>
        public void HitInArea(IRunContext context, int attacker, float left, float right, int power) {
            if (left > right) {
                float temp = left;
                left = right;
                right = temp;
            }
            ReduceHealthInArea(context, lookup.Team[attacker], attacker, left, right, power, false);
        }

        /// <summary>
        /// For a non-splash attacker, OnHit is raised before the Health check and skill evaluation,
        /// so interrupted hits and hits on targets without Health are still reported. A splash
        /// attacker damages the area around the target and then reports the aim spot.
        /// </summary>
        public void Hit(IRunContext context, int attacker, int target, float aimSpot) {
            UnitStats stats = lookup.Stats[attacker];
            if (!stats.Splash) {
                if (OnHit != null) {
                    OnHit(attacker, target);
                }
                if (context.Manager.EntityHas(target, lookup.Health.Id)) {
                    using (SkillContext skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnHitting, attacker, target, context)) {
                        skillLogic.Evaluate(skillContext);
                        if (skillContext.Interrupting) {
                            return;
                        }
                    }
                    DamageApplicator.ReduceHealth(context, attacker, target, stats.Attack, false);
                }
            }
            else {
                SplashHit(context, lookup.Team[attacker], attacker, target, stats.SplashRange, stats.Attack, false);

                if (OnSplashHit != null) {
                    OnSplashHit(attacker, aimSpot);
                }
            }
        }

        /// <summary>
        /// Builds a symmetric range around the target's position; position 10 with range 2 searches
        /// from 8 to 12.
        /// </summary>
        public void SplashHit(IRunContext context, CombatSide source, int attacker, int target, float range, int amount, bool ignoreCharacters) {
            ReduceHealthInArea(context, source, attacker, lookup.Position[target] - range, lookup.Position[target] + range, amount, ignoreCharacters);
        }

        /// <summary>
        /// Each target gets its own skill context, so an interrupt skips only that target.
        /// FilterUnitOnly is passed only when characters are to be ignored; otherwise the filter is
        /// null.
        /// </summary>
        public void ReduceHealthInArea(IRunContext context, CombatSide source, int attacker, float left, float right, int amount, bool ignoreCharacters) {
            List<int> inRange = targets.GetAllTargets(source, left, right, ignoreCharacters ? new FilterUnitOnly() : null);
            for (int i = 0; i < inRange.Count; i++) {
                using (SkillContext skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnHitting, attacker, inRange[i], context)) {
                    skillLogic.Evaluate(skillContext);
                    if (skillContext.Interrupting) {
                        continue;
                    }
                }
                DamageApplicator.ReduceHealth(context, attacker, inRange[i], amount, false);
            }
        }

        /// <summary>
        /// Queries GetAllTargetsFor with the side opposite to the source, the center and the range.
        /// No skills are evaluated, and each heal is capped by HealApplicator.
        /// </summary>
        public void SplashHeal(IRunContext context, CombatSide source, int healer, float center, float range, int amount, bool ignoreCharacters) {
            List<int> inRange = targets.GetAllTargetsFor(source == CombatSide.Player ? CombatSide.Enemy : CombatSide.Player, center, range, ignoreCharacters ? new FilterUnitOnly() : null);
            for (int i = 0; i < inRange.Count; i++) {
                HealApplicator.Heal(inRange[i], amount);
            }
        }
    }
}
