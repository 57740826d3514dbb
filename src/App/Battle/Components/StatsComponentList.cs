/*
 * Describes a unit's static combat values and possible loot, and StatsComponentList maps each
 * entity to one UnitStats object. DamageApplicator treats having Stats as what makes a target
 * killable or stunnable, and as the condition for applying type multipliers.
 */
using System.Collections.Generic;
using Lib.ECS;
using App.Battle.Skills;

namespace App.Battle.Components {
    /// <summary>
    /// One loot entry: an item id with its Chance value.
    /// </summary>
    public class UnitLoot {
        public string ItemId;
        public float Chance;
    }

    public class UnitStats {
        public string           Name;
        public string           Id;
        public string           OriginalId;
        public int              Level;
        public int              Stars;
        public int              Attack;
        public float            Range;
        public float            Speed;
        public int              AttackCooldown;
        public int              AttackTiming;
        public int              Cost;
        public int              SummonCooldown;
        public int              AICooldown;
        /// <summary>
        /// In DamageApplicator, 0 means a 1500 ms stun and no step back on stun or death; a
        /// positive value is the stun length.
        /// </summary>
        public int              StunDuration;
        /// <summary>
        /// Maximum health; half of it, by integer division, is the threshold whose crossing stuns
        /// the unit, e.g. 101 gives 50.
        /// </summary>
        public int              Health;
        public UnitTypes        UnitType;
        public bool             Ranged;
        public float            ProjectileSpeed;
        public bool             Splash;
        public float            SplashRange;
        public bool             HPBar;
        public bool             Targettable;

        public bool             EffectOnly;
        public EffectStats      EffectStats;
        public List<string>     Perks;

        public SkillTable       Skills;
        public int              TraitMask;

        public float            TimeCoefAttack;
        public float            TimeCoefMovement;

        public AuraTypes        Aura;

        public float            BuilderRange;
        public bool             CanLeaveBattlefield;
        public float            ProgressionRatio;
        public IntroTypes        IntroType;

        public bool ProjectilePenetrating;
        public bool ProjectileLooping;
        public bool ProjectileBlocker;
    }

    public class StatsComponentList : ComponentList<UnitStats> {
        public StatsComponentList(EntityManager manager) : base("Stats", manager) {
        }
    }
}
