/*
 * Finishes attacks whose wind-up has elapsed. The Attacking component holds the remaining wind-up,
 * which each frame shrinks by the frame time scaled by the entity's attack time coefficient. When
 * it reaches zero, a builder flees, a ranged unit fires a projectile and any other unit hits its
 * target directly. In every case the attack cooldown is then set and the Attacking and Target
 * components are removed.
 */
using Lib.ECS;
using App.Battle.Components;
using App.Battle.Skills;

namespace App.Battle.Processors
{
    public class AttackingProcessor : GameProcessor
    {
        private readonly IEntityFactory entityFactory;
        private readonly HitCalculator hitCalculator;
        private readonly SkillLogic skillLogic;

        public AttackingProcessor(ComponentLookup lookup, IEntityFactory projectileFactory,
            HitCalculator hitCalculator, SkillLogic skillLogic) : base(lookup, Filter.CreateFilter(lookup.Attacking))
        {
            entityFactory = projectileFactory;
            this.hitCalculator = hitCalculator;
            this.skillLogic = skillLogic;
        }

        protected override void Run(IRunContext context)
        {
            var attackEntities = context.Manager.FilteredEntities;
            for (int i = 0; i < context.Manager.FilteredCount; i++)
            {
                var entity = attackEntities[i];
                // For example, frame time 16 with coefficient 1.5 gives 24, so 300 remaining
                // becomes 276; the cast truncates toward zero.
                var delta = (int) (context.FrameTime * Components.Time[entity].Attack);
                var current = Components.Attacking[entity];
                current = current - delta;
                if (current <= 0)
                {
                    // A builder's attack ends with it gaining Fear for 200000 and running at
                    // double speed. Non-Player sides head toward 1000 and the Player side toward
                    // -1000.
                    if (Components.Stats[entity].Id == "Builder")
                    {
                        Components.StatusManager.AddStatus(entity, UnitStatuses.Fear, 200000, context.TotalTime, 0);

                        Components.Moving.AddComponent(entity, new MovingComponentList.Movement(
                            (Components.Team[entity] != CombatSide.Player ? Components.Stats[entity].Speed : -Components.Stats[entity].Speed) * 2f,
                            Components.Team[entity] != CombatSide.Player ? 1000f : -1000f));

                        Components.Animation.StartStateTransition(entity, AnimationStates.ToRunning);
                    }
                    else if (Components.Stats[entity].Ranged)
                    {
                        entityFactory.CreateProjectile(entity, Components.Target[entity]);
                    }
                    else
                    {
                        // Melee hits use the target's current position.
                        hitCalculator.Hit(context, entity, Components.Target[entity], Components.Position[Components.Target[entity]]);
                    }

                    // Target is removed only after every branch above has read it.
                    Components.Cooldown.AddOrUpdateCooldown(entity, Components.Stats[entity].AttackCooldown);
                    Components.Attacking.RemoveComponent(entity);
                    Components.Target.RemoveComponent(entity);
                }
                else
                {
                    Components.Attacking[entity] = current;
                }
            }
        }
    }
}
