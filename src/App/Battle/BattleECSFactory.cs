/*
 * Assembles one battle simulation. It registers one component list per kind of entity data in a
 * new EntityManager, then builds a ComponentLookup and the shared services, which are stored on
 * the lookup or passed between constructors. It adds the processors to a ProcessorScheduler in a
 * fixed order and returns a BattleLogic holding all of them. Processors added with a third
 * argument of 2 carry the tag that BattleLogic.OnGameOver removes, so they stop at game over.
 * Untagged ones, such as cooldown, charging, stun, target memory, animation and knockback, keep
 * running.
 */
using App.Battle.Components;
using App.Battle.Processors;
using App.Battle.AISM;
using App.Battle.Skills;
using App.Vis;
using Lib.ECS;
using System;

namespace App.Battle
{
	public class BattleECSFactory
	{
		/// <summary>
		/// Capacity is read during Create and goes to the EntityManager, the TargetMemoryProcessor
		/// and the HitCalculator, so set it before calling Create.
		/// </summary>
		public int MaximumEntityCapacity = 150;
		
		public BattleLogic Create(IBattleFactory visualFactory, GlobalBattleParams battleParams, BattleModes mode, BattleRandom rng)
		{
			//Create Manager
			EntityManager manager = new EntityManager(MaximumEntityCapacity);
			
			// Lists are added before the ComponentLookup is built on this manager. The slow,
			// berserk and haste lists get their factors from battleParams at this point.
			manager.AddComponentList(new AnimationComponentList(manager));
			manager.AddComponentList(new AttackingComponentList(manager));
			manager.AddComponentList(new CharacterComponentList(manager));
			manager.AddComponentList(new ChargingComponentList(manager));
			manager.AddComponentList(new HealthComponentList(manager));
			manager.AddComponentList(new CooldownComponentList(manager));
			manager.AddComponentList(new EffectStatsComponentList(manager));
			manager.AddComponentList(new EffectProgressComponentList(manager));
			manager.AddComponentList(new MovingComponentList(manager));
            manager.AddComponentList(new PositionComponentList(manager));
            manager.AddComponentList(new ProjectileComponentList(manager));
            manager.AddComponentList(new StatsComponentList(manager));
            manager.AddComponentList(new StunnedComponentList(manager));
            manager.AddComponentList(new TargetComponentList(manager));
            manager.AddComponentList(new TeamComponentList(manager));
            manager.AddComponentList(new VisualPositionComponentList(manager));

            manager.AddComponentList(new ActiveSkillComponentList(manager));
            manager.AddComponentList(new StatusSlowComponentList(manager, battleParams.SlowFactor));
            manager.AddComponentList(new StatusFearComponentList(manager));
			manager.AddComponentList(new StatusBerserkComponentList(manager, battleParams.BerserkFactor));
			manager.AddComponentList(new StatusDazedComponentList(manager));
			manager.AddComponentList(new StatusHasteComponentList(manager, battleParams.HasteFactor));
			manager.AddComponentList(new StatusInvulnerableComponentList(manager));
			manager.AddComponentList(new StatusUnstoppableComponentList(manager));
			manager.AddComponentList(new StatusPoisonComponentList(manager));
			manager.AddComponentList(new StatusZombieComponentList(manager));
			manager.AddComponentList(new StatusMindControlComponentList(manager));
			manager.AddComponentList(new StatusChickenComponentList(manager));
			manager.AddComponentList(new KnockbackComponentList(manager));
			manager.AddComponentList(new StatusStealthComponentList(manager));
			manager.AddComponentList(new AuraComponentList(manager));
			manager.AddComponentList(new TimeComponentList(manager));
			manager.AddComponentList(new StatusFrozenComponentList(manager));
			manager.AddComponentList(new IdlingComponentList(manager));

			//Create logic modules

			ComponentLookup lookup = new ComponentLookup(manager);
			// Called on the lookup before GlobalParams, StatusManager or any processor is attached
			// to it.
			DurationStatusEffectProcessor.LinkTimedStatusesWithTime(lookup);
			lookup.GlobalParams = battleParams;
			ProcessorScheduler processors = new ProcessorScheduler(manager);
			// Created after GlobalParams is set, so the StatusManager is handed a lookup that
			// already carries the battle parameters.
			lookup.StatusManager = new StatusManager(lookup, manager);

			// BattleLogic builds a separate SkillContextCache of its own for skill creation; this
			// one feeds only SkillLogic.
			SkillContextCache skillContext = new Skills.SkillContextCache(manager, lookup);
			SkillLogic skillLogic = new SkillLogic (skillContext);

			DamageApplicator calculator = new DamageApplicator (lookup, skillLogic);
            // This single instance is scheduled, stored as lookup.TargetMemory, and passed to
            // HitCalculator and BattleLogic, so every caller shares one target memory.
            TargetMemoryProcessor targets = new TargetMemoryProcessor(lookup, manager, MaximumEntityCapacity);
            HealApplicator healing = new HealApplicator(manager, lookup);
			HitCalculator hitCalculator = new HitCalculator (lookup, skillLogic, calculator, healing, targets, MaximumEntityCapacity);


            // The scale 1.0f matches the value given to VisualPositionProcessor and BattleLogic.
            VisualEntityFactory factory = new VisualEntityFactory (visualFactory, manager, lookup, processors, 1.0f, skillLogic);

            DeathRecorder deathRecorder = new DeathRecorder(10);
            lookup.DeathRecorder = deathRecorder;
            //Add Processors
            processors.AddProcessor(new CooldownProcessor(lookup));
            processors.AddProcessor (new ChargingProcessor (lookup));
            processors.AddProcessor (new StunnedProcessor (lookup));
			processors.AddProcessor (targets);
			lookup.TargetMemory = targets;
            //The order of the movement, rangecheck and attacking logic is crucial.
            MovingProcessor motion = new MovingProcessor(lookup);
            // The range check receives the motion processor, so motion must be constructed first
            // even though it is registered after the range check.
            RangeCheckProcessor rangeCheck = new RangeCheckProcessor(lookup, factory, skillLogic, motion);
            // Scheduled in this order: range check, then motion, then attacking.
            processors.AddProcessor(rangeCheck, 0, 2);
            processors.AddProcessor(motion, 0, 2);
            processors.AddProcessor(new AttackingProcessor(lookup, factory, hitCalculator, skillLogic), 0, 2);
            // The same instance is scheduled, exposed as lookup.EffectForwarder and handed to
            // BattleLogic for event reporting.
            EffectProgressProcessor effectProgress = CreateEffectProgressProcessor(manager, lookup, factory, hitCalculator, rng, motion);
            processors.AddProcessor(effectProgress, 0, 2);
            lookup.EffectForwarder = effectProgress;
            processors.AddProcessor(new VisualPositionProcessor(lookup, 1.0f), 0, 2);
            processors.AddProcessor(new ProjectileProcessor(lookup, hitCalculator), 0, 2);
            // Untagged, so animation keeps updating after game over, when OnGameOver switches
            // units to idle.
            processors.AddProcessor(new AnimationProcessor(lookup, hitCalculator, rangeCheck));

            // One duration processor per timed status. Stealth and Frozen have component lists
            // above but get no duration processor here.
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Slow), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Fear), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Berserk), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Dazed), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Haste), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Invulnerable), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Unstoppable), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Poison), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Chicken), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.Zombie), 0, 2);
            processors.AddProcessor(new DurationStatusEffectProcessor(lookup, UnitStatuses.MindControl), 0, 2);
			processors.AddProcessor(new KnockbackProcessor(lookup, motion, battleParams));
			// The poison and aura processors get their tick lengths from battleParams as the
			// middle argument, where the other tagged processors pass 0.
			processors.AddProcessor(new PoisonDamageProcessor(manager, lookup, calculator, battleParams.PoisonHealthPercent), battleParams.PoisonTickMs, 2);
			processors.AddProcessor(new AuraProcessor(lookup, hitCalculator, skillLogic), battleParams.AuraTickMs, 2);

            return new BattleLogic(manager, lookup, hitCalculator, processors, effectProgress, factory, 1.0f, targets, motion, mode);
		}

        /// <summary>
        /// Maps each effect name to the handler that drives it. Several names may share a handler
        /// class with different settings, as Slow and HandOfAffliction both apply the Slow status
        /// for 10000.
        /// </summary>
        EffectProgressProcessor CreateEffectProgressProcessor(EntityManager manager, ComponentLookup lookup, IEntityFactory factory, HitCalculator calculator, BattleRandom rng, MovingProcessor moving)
        {
            EffectProgressProcessor progress = new EffectProgressProcessor(lookup);
                        
			progress.Add("Healing", new Processors.EffectLogic.PlayerSpell(progress, calculator, lookup, "Healing", 500));
			progress.Add("Battlerage", new Processors.EffectLogic.PlayerSpell(progress, calculator, lookup, "Battlerage", 500));
			progress.Add("Invulnerability", new Processors.EffectLogic.PlayerSpell(progress, calculator, lookup, "Invulnerability", 500));
			progress.Add("FirePillar", new Processors.EffectLogic.PlayerSpell(progress, calculator, lookup, "FirePillar", 500));

			progress.Add("Lightning", new Processors.EffectLogic.PlayerSpell(progress, calculator, lookup, "Lightning", 800));

			progress.Add("Slow", new Processors.EffectLogic.StatusHex(lookup, UnitStatuses.Slow, 10000));
			progress.Add("HandOfAffliction", new Processors.EffectLogic.StatusHex(lookup, UnitStatuses.Slow, 10000));
			progress.Add("Hurricane", new Processors.EffectLogic.EffectWhirlwind(progress, manager, lookup, calculator, moving, 0.01f));
			progress.Add("Freeze", new Processors.EffectLogic.StatusHex(lookup, UnitStatuses.Dazed, 8000)); //dazed
			// The strike stats use the type MeteorStormStrike, which is the key registered on the
			// next line. The two entries belong together.
			progress.Add("MeteorStorm", new Processors.EffectLogic.MeteorStorm(progress, rng, factory, lookup, 2000, new EffectStats() { Name = "MeteorStormStrike", Id = "MeteorStormStrike", Type = "MeteorStormStrike", Duration = 466, Range = 2f}));
			progress.Add("MeteorStormStrike", new Processors.EffectLogic.MeteorStormStrike(progress, calculator, lookup));
			progress.Add("Barrel", new Processors.EffectLogic.EffectBarrelDwarf("Barrel", manager, lookup, calculator));
            return progress;
        }
    }
}
