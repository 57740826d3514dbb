/*
 * Converts size and faction names into single-bit trait flags, matching names case-insensitively
 * through ToLower. Sizes use bits 1 to 4 and factions use bits 10 to 16, so a size flag and a
 * faction flag never overlap and can be OR-ed into one mask.
 */
using System;
using System.Collections.Generic;

namespace App.Battle
{
    public static class TraitDecoder
    {
        static int Size = 1;
        static int Class = 5;
        static int Faction = 10;

        static Dictionary<string, int> traitSizes;
        static Dictionary<string, int> traitFactions;
        
        public static int GetTraitForSize(string size)
        {
            switch (size.ToLower())
            {
                // Example: "large" gives 1 << 3 = 8.
                case "small": return 1 << (Size);
                case "normal": return 1 << (Size + 1);
                case "large": return 1 << (Size + 2);
                case "giant": return 1 << (Size + 3);
                default: throw new NotSupportedException("Unknown size trait: " + size);
            }
        }
        public static int GetTraitForFaction(string faction)
        {
            switch(faction.ToLower())
            {
                // Example: "elves" gives 1 << 13 = 8192; unknown names throw
                // NotSupportedException, and a null name throws from ToLower.
                case "villagers": return 1 << (Faction);
                case "horde": return 1 << (Faction + 1);
                case "dwarves": return 1 << (Faction + 2);
                case "elves": return 1 << (Faction + 3);
                case "robots": return 1 << (Faction + 4);
                case "cosplayers": return 1 << (Faction + 5);
                case "pirates": return 1 << (Faction + 6);
                default: throw new NotSupportedException("Unrecognized faction trait: " + faction);
            }
        }
    }
}
