/*
 * Deals poison damage each frame to every entity with a StatusPoison component that still has
 * Health. The damage is a fraction, healthPercent, of the entity's Stats health, and is at least
 * 1. It goes through DamageApplicator with no source entity.
 */
namespace App.Battle.Processors
{
    using Battle.Components;
    using Lib.ECS;
    using System;

    public class PoisonDamageProcessor : GameProcessor
    {
        private readonly DamageApplicator damageApplicator;
        private readonly ComponentLookup lookup;
        private readonly float healthPercent;
        private readonly EntityManager manager;

        public PoisonDamageProcessor(EntityManager manager, ComponentLookup lookup, DamageApplicator damageApplicator, float healthPercent)
            : base(lookup, Filter.CreateFilter(lookup.StatusPoison))
        {
            this.manager = manager;
            this.lookup = lookup;
            this.damageApplicator = damageApplicator;
            this.healthPercent = healthPercent;
        }

        protected override void Run(IRunContext context)
        {
            var filtered = context.Manager.FilteredEntities;

            for (var i = 0; i < context.Manager.FilteredCount; ++i)
            {
                var entity = filtered[i];
                if (manager.EntityHas(entity, lookup.Health.Id))
                {
                    // The source is -1 and false is passed for ignoring skills, so damage-related
                    // skills on the target still take part.
                    damageApplicator.ReduceHealth(context, -1, entity, CalculatePoisonDamagePerTick(lookup.Stats[entity]), false);
                }
            }
        }

        private int CalculatePoisonDamagePerTick(UnitStats stats)
        {
            // The float floor of 1 is applied before truncation. Health 250 at 0.02 gives 5, and
            // health 30 at 0.02 gives 0.6, raised to 1.
            return (int)Math.Max(1, stats.Health * healthPercent);
        }
    }
}
