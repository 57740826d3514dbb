/*
 * Decides, each frame, whether each non-projectile unit with Position, Team and Stats attacks,
 * builds or walks. Units that are cooling down, attacking or being knocked back are skipped.
 * OnMinionThinking skills run first and can stop the unit. The nearest target from TargetMemory is
 * then compared with the unit's range. When it is in range, skills may swap the target, a Builder
 * spawns a unit and stops, and the unit starts an attack unless OnAttacking skills interrupt.
 * Otherwise an idle unit with positive speed starts walking toward the opposite end unless
 * OnMinionPushing skills interrupt.
 */
using System;
using System.Collections.Generic;
using Lib.ECS;

namespace App.Battle.Processors
{
    using Components;
    using Skills;

    public class RangeCheckProcessor : GameProcessor
    {
        private readonly IEntityFactory factory;
        private readonly SkillLogic skillLogic;
        private readonly MovingProcessor movingProcessor;

        public event Action<int> OnMove;
        public event Action<int> OnAttack;

        protected override void Run(IRunContext context)
        {
            var filtered = context.Manager.FilteredEntities;
            for (int i = 0; i < context.Manager.FilteredCount; ++i)
            {
                var entity = filtered[i];
                if (EntityDisabled(context, entity))
                {
                    continue;
                }

                // Each skill context is scoped by using, so it is disposed before the next step
                // even when the loop continues.
                using (var skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnMinionThinking, entity, -1, context))
                {
                    skillLogic.Evaluate(skillContext);
                    if (skillContext.Interrupting)
                    {
                        Components.Moving.RemoveComponent(entity);
                        continue;
                    }
                }

                // Calculate distance to nearest target
                var target = GetNearestTarget(entity, context);
                var range = Components.Stats[entity].Range;

                var pos = 0f;
                if (target != -1)
                {
                    pos = Components.Position[target];
                }
                else
                {
                    // With no target, the aim point is far off on the enemy side, so the range
                    // test normally fails and the unit walks. A player unit at 10 with range 5
                    // gives |1000 - 10| = 990, which is more than 5.
                    pos = Components.Team[entity] == CombatSide.Player
                        ? 1000f
                        : -1000f;
                }

                // Check unit can attack target
                if (Math.Abs(pos - Components.Position[entity]) <= range)
                {
                    // Skills may replace the target, so the position is re-read from the returned
                    // entity when there is one.
                    target = RunTargetRoutine(entity, target, context);
                    if (target != -1)
                    {
                        pos = Components.Position[target];
                    }

                    // Spawn unit by Builder
                    if (Components.Stats[entity].Id == "Builder")
                    {
                        var spawnPos = Components.Position[entity];

                        // The "#MaxBuildRange" perk keeps the spawn point between both bases, at
                        // least the Builder's range away from each.
                        if (Components.Stats[entity].Perks.Contains("#MaxBuildRange"))
                        {
                            spawnPos = ClipBuildRangePos(Components.Stats[entity].Range, spawnPos);
                        }

                        // The cast uses as, so a Param that is not UnitStats reaches SpawnUnitAt
                        // as null.
                        factory.SpawnUnitAt(entity, Components.ActiveSkill[entity].Param as UnitStats, spawnPos);
                        //Stop Builder for rest of round
                        Components.Moving.RemoveComponent(entity);
                    }

                    // Units whose AttackTiming plus AttackCooldown is zero or less never start an
                    // attack. Builders skip the Attack > 0 requirement.
                    if (Components.Stats[entity].AttackTiming + Components.Stats[entity].AttackCooldown > 0)
                    {
                        if (target != -1 && (Components.Stats[entity].Id == "Builder" || Components.Stats[entity].Attack > 0))
                        {
                            using (var attackContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnAttacking, entity, target, context))
                            {
                                skillLogic.Evaluate(attackContext);
                                if (!attackContext.Interrupting)
                                {
                                    // Unit starts attack
                                    Components.Moving.RemoveComponent(entity);
                                    Components.Target.AddComponent(entity, target);
                                    // Adding Attacking makes EntityDisabled skip this unit on
                                    // later frames until that component is gone.
                                    Components.Attacking.AddComponent(entity, Components.Stats[entity].AttackTiming);

                                    if (OnAttack != null)
                                    {
                                        OnAttack(entity);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Unit push lane
                    if (!context.Manager.EntityHas(entity, Components.Moving.Id) && Components.Stats[entity].Speed > 0)
                    {
                        // This check is reached only by units with no Moving component, so a
                        // walking unit is not re-issued a movement every frame.
                        using (var pushContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnMinionPushing, entity, -1, context))
                        {
                            skillLogic.Evaluate(pushContext);
                            if (pushContext.Interrupting)
                            {
                                Components.Moving.RemoveComponent(entity);
                                continue;
                            }
                        }

                        // Player units walk toward +1000 at positive speed, and enemy units toward
                        // -1000 at negative speed. These are the same far points used when there
                        // is no target.
                        Components.Moving.AddComponent(entity, new MovingComponentList.Movement(
                            Components.Team[entity] == CombatSide.Player ? Components.Stats[entity].Speed : -Components.Stats[entity].Speed,
                            Components.Team[entity] == CombatSide.Player ? 1000 : -1000));

                        if (OnMove != null)
                        {
                            OnMove(entity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builders pass false, so untargetable units can also be chosen as their nearest target.
        /// </summary>
        private int GetNearestTarget(int entity, IRunContext context)
        {
            var target = -1;

            target = Components.TargetMemory.NearestTargetFor(Components.Team[entity], Components.Position[entity], Components.Stats[entity].Id != "Builder");

            return target;
        }

        /// <summary>
        /// Returns whatever target the OnSearchingForTarget skills leave in the context, so skills
        /// can replace or clear the one passed in.
        /// </summary>
        private int RunTargetRoutine(int entity, int target, IRunContext context)
        {
            using (var targetContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnSearchingForTarget, entity, target, context))
            {
                skillLogic.Evaluate(targetContext);
                return targetContext.Target;
            }
        }

        /// <summary>
        /// Knockback disables the unit only while some distance remains. A Knockback component with
        /// zero remaining distance does not block it.
        /// </summary>
        private bool EntityDisabled(IRunContext context, int entity)
        {
            return context.Manager.EntityHas(entity, Components.Cooldown.Id)
                || context.Manager.EntityHas(entity, Components.Attacking.Id)
                || (context.Manager.EntityHas(entity, Components.Knockback.Id) && Components.Knockback[entity].RemainingDistance > 0);
        }

        /// <summary>
        /// With the player base at -40, the enemy base at 40 and range 10, the result is kept
        /// within [-30, 30], so -35 becomes -30. If the two limits cross, Min is applied last and
        /// the enemy-side limit wins.
        /// </summary>
        private float ClipBuildRangePos(float range, float pos)
        {
            pos = Math.Max(pos, Components.Position[Components.Logic.PlayerId] + range); //not allow to build too far from base
            pos = Math.Min(pos, Components.Position[Components.Logic.EnemyId] - range); //not allow to build too far from enemy base

            return pos;
        }

        /// <summary>
        /// The filter takes entities with Position, Team and Stats and leaves out those with
        /// Projectile.
        /// </summary>
        public RangeCheckProcessor(ComponentLookup lookup, IEntityFactory factory, SkillLogic skillLogic, MovingProcessor movingProcessor)
            : base(lookup, Filter.CreateFilter(new List<BaseComponentList> { lookup.Position, lookup.Team, lookup.Stats }, new List<BaseComponentList> { lookup.Projectile }))
        {
            this.factory = factory;
            this.skillLogic = skillLogic;
            this.movingProcessor = movingProcessor;
        }
    }
}
