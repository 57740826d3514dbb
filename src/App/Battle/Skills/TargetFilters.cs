/*
 * Entity predicates for narrowing skill targets. Each FilterCondition subclass answers Passes for
 * one entity using the entity manager and component lookup, and FilterAnd combines two of them.
 */
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class FilterAnd : FilterCondition
    {
        private readonly FilterCondition cond1;
        private readonly FilterCondition cond2;
        
        public FilterAnd(FilterCondition cond1, FilterCondition cond2)
        {
            this.cond1 = cond1;
            this.cond2 = cond2;
        }

        public override bool Passes(int entity, Lib.ECS.EntityManager manager, ComponentLookup lookup)
        {
            // && short-circuits, so cond2 is not evaluated for entities that cond1 rejects.
            return cond1.Passes(entity, manager, lookup) && cond2.Passes(entity, manager, lookup);
        }
    }

    public abstract class FilterCondition
    {
        public abstract bool Passes(int entity, Lib.ECS.EntityManager manager, ComponentLookup lookup);
    }

    public class FilterConditionAggresive : FilterCondition
    {
        public override bool Passes(int entity, Lib.ECS.EntityManager manager, ComponentLookup lookup)
        {
            return manager.EntityHas(entity, lookup.Stats.Id) && lookup.Stats[entity].Attack > 0;
        }
    }

    public class FilterConditionMobile : FilterCondition
    {
        public override bool Passes(int entity, Lib.ECS.EntityManager manager, ComponentLookup lookup)
        {
            // The Stats and Health ids are OR-ed into one value for a single EntityHas call.
            return manager.EntityHas(entity, lookup.Stats.Id | lookup.Health.Id) && lookup.Stats[entity].Speed > 0;
        }
    }

    public class FilterConditionWounded : FilterCondition
    {
        public override bool Passes(int entity, Lib.ECS.EntityManager manager, ComponentLookup lookup)
        {
            // Either branch can pass: entities with Stats compare current health with the Stats
            // maximum, and entities with Character compare it with the Character maximum.
            return (manager.EntityHas(entity, lookup.Stats.Id) && (lookup.Health[entity] < lookup.Stats[entity].Health)) || 
                   (manager.EntityHas(entity, lookup.Character.Id) && (lookup.Health[entity] < lookup.Character[entity].Health));
        }
    }

    public class FilterIsRangedUnit : FilterCondition
    {
        public override bool Passes(int entity, Lib.ECS.EntityManager manager, ComponentLookup lookup)
        {
            return manager.EntityHas(entity, lookup.Stats.Id) && lookup.Stats[entity].Ranged;
        }
    }

    public class FilterProjectileBlocker : FilterCondition
    {
        public override bool Passes(int entity, Lib.ECS.EntityManager manager, ComponentLookup lookup)
        {
            return manager.EntityHas(entity, lookup.Stats.Id) && lookup.Stats[entity].ProjectileBlocker;
        }
    }

    public class FilterUnitHealth : FilterCondition
    {
        readonly float healthLevel;

        public FilterUnitHealth(float healthLevel)
        {
            this.healthLevel = healthLevel;
        }

        /// <summary>
        /// Filters unit with health ratio below or equal to healthLevel
        /// </summary>
        public override bool Passes(int entity, Lib.ECS.EntityManager manager, ComponentLookup lookup)
        {
            // The cast makes this float division, so 30 current of 100 maximum gives 0.3, not the
            // integer 0. An entity without a Health component gets ratio 0 and passes for any
            // non-negative healthLevel.
            var ratio = manager.EntityHas(entity, lookup.Health.Id) ? (float)lookup.Health[entity] / lookup.Stats[entity].Health : 0f;
            // Equality passes, so with healthLevel 0.5 a unit at exactly half health is included.
            return ratio <= this.healthLevel;
        }
    }

    public class FilterUnitOnly : FilterCondition
    {
        public override bool Passes(int entity, Lib.ECS.EntityManager manager, ComponentLookup lookup)
        {
            // Any entity with a Stats component passes, whatever its values.
            return manager.EntityHas(entity, lookup.Stats.Id);
        }
    }
}
