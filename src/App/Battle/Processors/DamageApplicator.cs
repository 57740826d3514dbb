/*
 * Applies damage to entities and turns heavy damage into stuns or deaths, reading and writing
 * components through a shared ComponentLookup. ReduceHealth is the entry point. It filters out
 * entities that cannot be hurt and lets skills adjust or cancel the hit. It then applies a
 * unit-type multiplier and decides whether the target dies, is stunned or only loses health. Kill
 * and Stun both stop the unit attacking and put it into Stunned, and units with a positive
 * StunDuration also get a short step-back movement. Four events report the outcome.
 */
using App.Battle.Components;
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle.Processors {
    public class DamageApplicator {
        readonly ComponentLookup lookup;
        readonly SkillLogic skillLogic;

        public DamageApplicator(ComponentLookup lookup, SkillLogic skillLogic) {
            this.lookup = lookup;
            this.skillLogic = skillLogic;
        }

        public event System.Action<int> OnCriticallyDamaged;
        public event System.Action<int> OnDamaged;
        public event System.Action<int> OnStunned;
        public event System.Action<int> OnKilled;

        /// <summary>
        /// Death reuses the stun mechanism: the unit is marked Stunned until CorpseDuration after
        /// now. Health is not removed here; ReduceHealth does that after writing zero.
        /// </summary>
        void Kill(IRunContext context, int entity) {
            if (lookup.Stats[entity].StunDuration > 0)
            {
                lookup.Moving.RemoveComponent(entity); // Step back when dying
                // The player's team steps back toward lower positions, the other team toward higher
                // ones, by 2 units at 0.005 per ms.
                var movementMult = (lookup.Team[entity] == CombatSide.Player) ? -1 : 1;
                lookup.Moving.AddComponent(entity, new MovingComponentList.Movement(movementMult * 0.005f, lookup.Position[entity] + movementMult * 2));
            }
            lookup.Attacking.RemoveComponent(entity);
            lookup.Stunned.AddComponent(entity, new StunnedComponentList.Stunned {
                Start = context.TotalTime
                ,End = context.TotalTime + StunnedProcessor.CorpseDuration
            });
            if (OnKilled != null)
                OnKilled.Invoke(entity);
        }

        void Stun(IRunContext context, int entity) {
            // Skills reacting to the stun run first, with no target, before the unit's components
            // change.
            using (var skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnMinionStunned, entity, -1, context)) {
                skillLogic.Evaluate(skillContext);
            }
            if (lookup.Stats[entity].StunDuration > 0) {
                lookup.Moving.RemoveComponent(entity); // Step back when stunned
                var movementMult = (lookup.Team[entity] == CombatSide.Player) ? -1 : 1;
                lookup.Moving.AddComponent(entity, new MovingComponentList.Movement(movementMult * 0.005f, lookup.Position[entity] + movementMult * 2));
            }
            lookup.Attacking.RemoveComponent(entity);
            // With StunDuration 0 the stun lasts 1500, so at TotalTime 10000 it ends at 11500.
            lookup.Stunned.AddComponent(entity, new StunnedComponentList.Stunned {
                 Start = context.TotalTime
                ,End = context.TotalTime + ((lookup.Stats[entity].StunDuration == 0) ? 1500 : lookup.Stats[entity].StunDuration)
            });
            if (OnStunned != null)
                OnStunned.Invoke(entity);
        }

        /// <summary>
        /// Order matters: skill adjustment happens before the unit-type multiplier, and death is
        /// decided from the clamped result. With skipSkills true, both skill hooks are skipped.
        /// </summary>
        public void ReduceHealth(IRunContext context, int attacker, int target, int amount, bool skipSkills = false) {
            if (!context.Manager.EntityHas(target, lookup.Health.Id))
                return;
            if (context.Manager.EntityHas(target, lookup.Projectile.Id))
                return;
            if (lookup.StatusManager.HasStatus(target, UnitStatuses.Invulnerable))
                return;
            bool critical = false;
            if (!skipSkills) {
                using (var skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnApplyingDamage, attacker, target, context)) {
                    var initial = amount;
                    skillContext.Value = amount;
                    skillLogic.Evaluate(skillContext);
                    amount = skillContext.Value;
                    // Any change made by skills counts as critical, whether it raised or lowered
                    // the amount.
                    critical = initial != amount;
                    if (skillContext.Interrupting)
                        return;
                }
            }
            // The multiplier applies only when both sides are units with Stats; attacker -1 means
            // damage with no source and skips it.
            if (attacker != -1 && context.Manager.EntityHas(attacker, lookup.Stats.Id) && context.Manager.EntityHas(target, lookup.Stats.Id)) {
                amount = CalculateRPS(amount, attacker, target);
            }

            bool killable = context.Manager.EntityHas(target, lookup.Stats.Id);
            // Health never goes below 0: 30 health taking 45 yields 0.
            var newHealth = lookup.Health[target] - amount;
            if (newHealth < 0)
                newHealth = 0;
            if (killable) {
                if (newHealth == 0) {
                    if (!skipSkills) {
                        // Skills get a chance to prevent death: the value they leave becomes the
                        // health. If they interrupt, the unit is not killed and the rest of this
                        // method, events included, is skipped.
                        using (var skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnMinionDying, target, -1, context)) {
                            skillContext.Value = newHealth; // power or health
                            skillLogic.Evaluate(skillContext);
                            newHealth = skillContext.Value;
                            lookup.Health[target] = newHealth;
                            if (skillContext.Interrupting)
                                return;
                        }
                    }
                    Kill(context, target);
                }
                else if (context.Manager.EntityHas(target, lookup.Stats.Id) && lookup.Health[target] > lookup.Stats[target].Health / 2 && newHealth < lookup.Stats[target].Health / 2) {
                    Stun(context, target);
                }
            }
            lookup.Health[target] = newHealth;
            if (critical) {
                if (OnCriticallyDamaged != null)
                    OnCriticallyDamaged.Invoke(target);
            }
            else {
                if (OnDamaged != null)
                    OnDamaged.Invoke(target);
            }
            // At zero the Health component is removed, so later hits return at the first check;
            // the Aura component is dropped too.
            if (newHealth <= 0) {
                if (lookup.Manager.EntityHas(target, lookup.Health.Id))
                    lookup.Health.RemoveComponent(target);
                if (context.Manager.EntityHas(target, lookup.Aura.Id))
                    lookup.Aura.RemoveComponent(target);
            }
        }

        /// <summary>
        /// Scales damage by RPSCoefs, indexed by attacker type and then target type, truncating
        /// toward zero: 25 with coefficient 0.5 gives 12.
        /// </summary>
        int CalculateRPS(int amount, int attacker, int target) {
            return (int)(amount * lookup.GlobalParams.RPSCoefs[lookup.Stats[attacker].UnitType][lookup.Stats[target].UnitType]);
        }
    }
}
