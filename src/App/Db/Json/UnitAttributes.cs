/*
 * Plain data containers for unit statistics, with public fields and no behaviour: UnitAttributes
 * holds one unit's full attribute record and UnitBaseStats a four-value combat subset. Neither
 * type validates or links its values, so any ranges come from whoever fills them.
 */
using System;

namespace App.Db.Json {
    public class UnitBaseStats {
        public float AttackSpeed;
        public float Damage;
        public float Health;
        public float MovementRange;
    }

    public class UnitAttributes {
        public string Id;
        public string Name;
        public string Description;
        public string Faction;
        /// <summary>
        /// A byte, so star counts are limited to 0 through 255.
        /// </summary>
        public byte Stars;
        public float Damage;
        public float Health;
        public int EnergyCost;
        public float AttackSpeed;
        public float Cooldown;
        public int EvolveSCCost;
        public string EvolvesInto;
        public string FirstKillDrop;
        public bool IsRanged;
        public float MovementSpeed;
        public float ProjectileSpeed;
        public float Range;
        public int SplashRange;
        public float XPModifier;
        public string Type;
        public string Size;
        public string Rarity;
        public float PowerScore;
        public bool InTheGame;
        public bool InGacha;
        public string InGatchaAfter;
        public float BuilderRange;
        public float EnergyLevelIncrease;
        public string Speciality;
    }
}
