/*
 * Gathers the component lists of a battle's EntityManager into one object, so processors can reach
 * each list by property instead of asking the manager every time. The constructor fetches each
 * list once with GetList, so the properties keep the same list objects for the life of the lookup.
 * The services below are not fetched. They stay null until someone assigns them, so code such as
 * DamageApplicator, which reads StatusManager and GlobalParams, needs them set before it runs.
 * GetDescOfEntity turns an entity id into a short label.
 */
using App.Battle.Components;
using Lib.ECS;
using UnityEngine;
using App.Battle.Processors;

namespace App.Battle {
    public class ComponentLookup {
        /// <summary>
        /// Each list property declared below is assigned only here; one left out stays null and
        /// fails on first use. GetList is given the concrete list type, so each property holds the
        /// exact subclass with its helper methods and events.
        /// </summary>
        public ComponentLookup(EntityManager manager) {
            // add component field assignment as you have more components
            Manager          = manager;
            Animation        = manager.GetList<AnimationComponentList>();
            Attacking        = manager.GetList<AttackingComponentList>();
            Character        = manager.GetList<CharacterComponentList>();
            Charging         = manager.GetList<ChargingComponentList>();
            Cooldown         = manager.GetList<CooldownComponentList>();
            EffectStats      = manager.GetList<EffectStatsComponentList>();
            EffectProgress   = manager.GetList<EffectProgressComponentList>();
            Health           = manager.GetList<HealthComponentList>();
            Moving           = manager.GetList<MovingComponentList>();
            Position         = manager.GetList<PositionComponentList>();
            Projectile       = manager.GetList<ProjectileComponentList>();
            Stats            = manager.GetList<StatsComponentList>();
            Stunned          = manager.GetList<StunnedComponentList>();
            Target           = manager.GetList<TargetComponentList>();
            Team             = manager.GetList<TeamComponentList>();
            Visual           = manager.GetList<VisualPositionComponentList>();

            ActiveSkill      = manager.GetList<ActiveSkillComponentList>();

            // Status lists are fetched like the others, and any Factor they carry is whatever the
            // manager's instance was built with, since this lookup never constructs lists itself.
            StatusSlow       = manager.GetList<StatusSlowComponentList>();
            StatusFear       = manager.GetList<StatusFearComponentList>();
            StatusBerserk    = manager.GetList<StatusBerserkComponentList>();
            StatusDazed      = manager.GetList<StatusDazedComponentList>();
            StatusHaste      = manager.GetList<StatusHasteComponentList>();
            StatusInvulnerable = manager.GetList<StatusInvulnerableComponentList>();
            StatusPoison     = manager.GetList<StatusPoisonComponentList>();
            StatusUnstoppable = manager.GetList<StatusUnstoppableComponentList>();
            StatusChicken    = manager.GetList<StatusChickenComponentList>();
            StatusZombie     = manager.GetList<StatusZombieComponentList>();
            StatusMindControl = manager.GetList<StatusMindControlComponentList>();
            StatusStealth = manager.GetList<StatusStealthComponentList>();
            StatusFrozen     = manager.GetList<StatusFrozenComponentList>();
            Idling           = manager.GetList<IdlingComponentList>();

            Knockback        = manager.GetList<KnockbackComponentList>();
            Aura             = manager.GetList<AuraComponentList>();
            Time             = manager.GetList<TimeComponentList>();
        }

        // settable services
        public ITargetMemory        TargetMemory  { get; set; }
        public IEffectEventForwarder EffectForwarder { get; set; }
        public DeathRecorder        DeathRecorder { get; set; }
        /// <summary>
        /// ReduceHealth asks this for the Invulnerable status before applying damage, so it must be
        /// set before any damage is dealt.
        /// </summary>
        public IStatusManager       StatusManager { get; set; }
        public BattleLogic          Logic         { get; set; }
        /// <summary>
        /// Supplies RPSCoefs, the unit-type damage multipliers that DamageApplicator applies when
        /// both attacker and target carry Stats.
        /// </summary>
        public GlobalBattleParams   GlobalParams  { get; set; }

        // declare each new component list and expose:
        public AnimationComponentList        Animation        { get; private set; }
        public AttackingComponentList        Attacking        { get; private set; }
        public CharacterComponentList        Character        { get; private set; }
        public ChargingComponentList         Charging         { get; private set; }
        public CooldownComponentList         Cooldown         { get; private set; }
        public EffectStatsComponentList      EffectStats      { get; private set; }
        public EffectProgressComponentList   EffectProgress   { get; private set; }
        public HealthComponentList           Health           { get; private set; }
        public MovingComponentList           Moving           { get; private set; }
        public PositionComponentList         Position         { get; private set; }
        public ProjectileComponentList       Projectile       { get; private set; }
        public StatsComponentList            Stats            { get; private set; }
        public StunnedComponentList          Stunned          { get; private set; }
        public TargetComponentList           Target           { get; private set; }
        public TeamComponentList             Team             { get; private set; }
        public VisualPositionComponentList   Visual           { get; private set; }

        public ActiveSkillComponentList      ActiveSkill      { get; private set; }

        public TimeComponentList             Time             { get; private set; }
        public AuraComponentList             Aura             { get; private set; }
        public StatusSlowComponentList       StatusSlow       { get; private set; }
        public StatusFearComponentList       StatusFear       { get; private set; }
        public StatusBerserkComponentList    StatusBerserk    { get; private set; }
        public StatusDazedComponentList      StatusDazed      { get; private set; }
        public StatusHasteComponentList      StatusHaste      { get; private set; }
        public StatusInvulnerableComponentList StatusInvulnerable { get; private set; }
        public StatusPoisonComponentList     StatusPoison     { get; private set; }
        public StatusChickenComponentList    StatusChicken    { get; private set; }
        public StatusUnstoppableComponentList StatusUnstoppable { get; private set; }
        public StatusZombieComponentList     StatusZombie     { get; private set; }
        public StatusMindControlComponentList StatusMindControl { get; private set; }
        public StatusStealthComponentList StatusStealth { get; private set; }
        public StatusFrozenComponentList     StatusFrozen     { get; private set; }
        public IdlingComponentList           Idling           { get; private set; }

        public KnockbackComponentList Knockback { get; private set; }

        /// <summary>
        /// The manager the lists came from; GetDescOfEntity and DamageApplicator use it for
        /// EntityHas checks.
        /// </summary>
        public EntityManager Manager { get; private set; }

        /// <summary>
        /// Picks a label by testing components in a fixed order: -1 means no entity, then
        /// projectile, then unit (Stats), then character. The projectile branch comes before Stats
        /// and also reads Stats[entity].Id, so an entity with both is labelled a projectile. For
        /// example, entity 7 with Stats Id "archer" and no Projectile gives "unit archer(7)", while
        /// an id with none of these components gives "Unknown entity 7".
        /// </summary>
        public string GetDescOfEntity(int entity) {
            string desc;
            if (entity == -1)
                desc = "None";
            else if (Manager.EntityHas(entity, Projectile.Id))
                desc = string.Format("projectile {0}({1})", Stats[entity].Id, entity);
            else if (Manager.EntityHas(entity, Stats.Id))
                desc = string.Format("unit {0}({1})", Stats[entity].Id, entity);
            else if (Manager.EntityHas(entity, Character.Id))
                desc = string.Format("character {0}({1})", Character[entity].Id, entity);
            else
                desc = "Unknown entity " + entity;
            return desc;
        }
    }
}
