/*
 * Describes one spell's stats as plain public fields, with no validation or behaviour.
 */
using System;

namespace App.Db {
    public class SpellDefinition {
        public string Id;
        public string Type;
        public string Name;
        public string Description;
        public int VisualLevel;
        public float Value;
        public float Time;
        public float Cooldown;
        public float Area;
    }
}
