/*
 * Defines enumerations that classify prototypes by kind, weapon, faction, class, rarity and
 * special unit, all with explicit values starting at 0. The list helpers return member names
 * ordered by value, so index i names the member whose value is i.
 */
using System;

namespace App.Vis
{
    public static class PrototypeDefs
    {
        public enum PrototypeType
        {
            UNIT = 0,
            SKILL = 1,
            CONSUMABLE = 2,
        }

        public enum WeaponType
        {
            Misc = 0,
            Cutting = 1,
            Blunt = 2,
            Explosion = 3,
            Small = 4,
        }

        /// <summary>
        /// Enum.GetNames orders names by underlying value; the values here are contiguous from 0,
        /// so array position equals the enum value.
        /// </summary>
        public static string[] WeaponTypeList()
        {
            return Enum.GetNames(typeof(WeaponType));
        }

        public enum Faction
        {
            Villagers = 0,
            Horde = 1,
            Dwarves = 2,
            Elves = 3,
            Robots = 4,
            Pirates = 5,
        }

        public static string[] FactionList()
        {
            return Enum.GetNames(typeof(Faction));
        }

        public enum Classes
        {
            Tank = 0,
            Fighter = 1,
            Ranger = 2,
            Wildcard = 3,
            Spell = 4,
        }

        public static string[] ClassesList()
        {
            return Enum.GetNames(typeof(Classes));
        }

        public enum Rarity
        {
            Common = 0,
            Rare = 1,
            Epic = 2,
            Legendary = 3,
        }

        public static string[] RarityList()
        {
            return Enum.GetNames(typeof(Rarity));
        }

        public enum SpecialUnit
        {
            Portal1 = 0,
            Wall1 = 1,
            Mine1 = 2,
        }
    }
}
