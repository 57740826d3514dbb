/*
 * Extends the logic entity factory so that spawned logic entities also get a visual from
 * IBattleFactory. Each unit, character and projectile override first calls the base method to
 * create the logic entity. It then builds the visual with that entity id, sets its team and
 * position, and attaches it as a Visual component. Units also get an Animation component starting
 * in AnimationStates.None. Logic positions are multiplied by logicToVisualScale, while units
 * created at an owner reuse the owner's visual position as is.
 */
using App.Battle.Components;
using App.Battle.Skills;
using App.Vis;
using Lib.ECS;

namespace App.Battle
{
    public class VisualEntityFactory : LogicEntityFactory
    {
        private readonly IBattleFactory visualFactory;
        private readonly float logicToVisualScale;

        public VisualEntityFactory(IBattleFactory visualFactory, EntityManager manager, ComponentLookup lookup, ProcessorScheduler scheduler, float logicToVisualScale, SkillLogic skillLogic)
            : base(manager, lookup, scheduler, skillLogic)
        {
            this.visualFactory = visualFactory;
            this.logicToVisualScale = logicToVisualScale;
        }

        public override int SpawnUnitAt(int owner, UnitStats unitStats, float pos)
        {
            var entity = base.SpawnUnitAt(owner, unitStats, pos);
            var visualUnit = visualFactory.CreateUnit(unitStats, entity);
            visualUnit.SetTeam(Lookup.Team[owner]);
            // Example: logic position 2.5 with scale 100 places the visual at 250.
            visualUnit.Position = pos * logicToVisualScale;
            Lookup.Visual.AddComponent(entity, visualUnit);
            Lookup.Animation.AddComponent(entity, new AnimationComponentList.Animation{ ChangedState = AnimationStates.None});
            return entity;
        }

        
        public override int CreateBuilderUnit(int owner, UnitStats product)
        {
            var entity = base.CreateBuilderUnit(owner, product);
            // The visual is built from GetBuilderStats(product), not from the product's own stats.
            var visualUnit = visualFactory.CreateUnit(GetBuilderStats(product), entity);
            visualUnit.SetTeam(Lookup.Team[owner]);
            visualUnit.Position = Lookup.Visual[owner].Position;
            Lookup.Visual.AddComponent(entity, visualUnit);
            Lookup.Animation.AddComponent(entity, new AnimationComponentList.Animation{ ChangedState = AnimationStates.None});
            return entity;
        }

        public override int CreateUnit(int owner, UnitStats unitStats)
        {
            // Units with a positive BuilderRange go through this class's CreateBuilderUnit, so
            // base.CreateUnit is not called for them.
            if (unitStats.BuilderRange > 0)
            {
                return CreateBuilderUnit(owner, unitStats);
            }
            var entity = base.CreateUnit(owner, unitStats);
            var visualUnit = visualFactory.CreateUnit(unitStats, entity);
            visualUnit.SetTeam(Lookup.Team[owner]);
            visualUnit.Position = Lookup.Visual[owner].Position;
            Lookup.Visual.AddComponent(entity, visualUnit);
            Lookup.Animation.AddComponent(entity, new AnimationComponentList.Animation{ ChangedState = AnimationStates.None});
            return entity;
        }

        public override int CreateProjectile(int source, int target)
        {
            var entity = base.CreateProjectile(source, target);
            // Projectiles get no Animation component.
            var visualUnit = visualFactory.CreateProjectile(Lookup.Visual[source], Lookup.Visual[target], entity);
            visualUnit.SetTeam(Lookup.Team[source]);
            visualUnit.Position = Lookup.Visual[source].Position;
            Lookup.Visual.AddComponent(entity, visualUnit);
            return entity;
        }

        public override int CreateEffect(int source, int target, EffectStats effectStats)
        {
            // Effects get no visual; both overloads only forward to the base factory.
            return base.CreateEffect(source, target, effectStats);
        }

        public override int CreateEffect(CombatSide side, float pos, EffectStats effectStats)
        {
            return base.CreateEffect(side, pos, effectStats);
        }


        public override int CreateCharacter(CharacterStats stats, float position, CombatSide side)
        {
            var entity = base.CreateCharacter(stats, position, side);
            var visualUnit = visualFactory.CreateCharacter(stats, entity);
            // Team is read from the new character entity rather than from an owner.
            visualUnit.SetTeam(Lookup.Team[entity]);
            visualUnit.Position = position * logicToVisualScale;
            Lookup.Visual.AddComponent(entity, visualUnit);
            return entity;
        }

        public override int UpdateFriendUnit(int entity, int owner, UnitStats unitStats, float position, int pauseMs)
        {
            var result = base.UpdateFriendUnit(entity, owner, unitStats, position, pauseMs);
            // A fresh visual is created and attached for whatever entity the base method returns.
            var visualUnit = visualFactory.CreateUnit(unitStats, result);
            visualUnit.SetTeam(Lookup.Team[owner]);
            visualUnit.Position = position * logicToVisualScale;
            Lookup.Visual.AddComponent(result, visualUnit);
            Lookup.Animation.AddComponent(result, new AnimationComponentList.Animation { ChangedState = AnimationStates.None });
            return result;
        }
    }
}
