/*
 * One raw item row from the JSON. ConvertItems turns it into an ItemDefinition, parsing Type,
 * Useable and UseType from text and copying Value into UseValue.
 */
using System;

namespace App.Db.Json {
    public class Material {
        public string Id;

        public int Level;

        public string Name;

        public string Description;

        public string IconName;

        public float Probability;

        public string Rarity;

        public string Type;

        public int CraftingCosts;

        public string UseType;

        public string Value;

        public string Useable;
    }
}
