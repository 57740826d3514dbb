/*
 * Describes one unit as plain data: identity, faction and stars, combat coefficients and timing,
 * perks, and catalogue flags.
 */
using System.Collections.Generic;

namespace App.Db {
    public class UnitDefinition {
        public string Id;
        /// <summary>
        /// UnitRatings rates a unit only when this equals the unit's key in db.Units.
        /// </summary>
        public string PrototypeId;
        
        public string Name;
        public string Description;
        public string Faction;
        public byte Stars;

        public float Cooldown;
        public int EnergyCost;
        public float AttackCoef;
        public float HealthCoef;
        public float MovementSpeed;
        public float AttackSpeedCoef;
        /// <summary>
        /// UnitRatings adds AttackSpeed and AttackCooldown to get the gap between attacks for
        /// damage per second.
        /// </summary>
        public float AttackSpeed;
        public float AttackCooldown;
        public float Range;
        public bool Ranged;
        public float ProjectileSpeed;
        public bool Splash;
        public float SplashRange;
        public float StunDuration;
        public string FirstKillDrop;
        public float XPModifier;
        
        /// <summary>
        /// Not created here, so it stays null until assigned.
        /// </summary>
        public List<UnitPerk> Perks;
        
        
        public string UnitSize;
        public string UnitType;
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
