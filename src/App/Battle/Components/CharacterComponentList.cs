/*
 * Holds per-character settings such as health, skill list and energy supply;
 * CharacterComponentList maps each entity to one CharacterStats object, whose Id GetDescOfEntity
 * prints.
 */
using System.Collections.Generic;
using Lib.ECS;

namespace App.Battle.Components
{
    public class CharacterStats
    {
        public string Name;
        public string Id;
        public int Health;
        public List<EffectStats> Skills;
        public int MaxEnergy;
        public float EnergyRechargeSpeed;
        public int InitialEnergy;
        public ChargeModes ChargeMode;
        public int PvpTier;
        public bool Untouchable;
    }

    public class CharacterComponentList : ComponentList<CharacterStats>
    {
        public CharacterComponentList(EntityManager manager) : base("Character", manager) {
        }
    }
}
