/*
 * Describes one perk as plain public fields; nothing here enforces Unique or ReplacesPerk.
 */
namespace App.Db {
    public class PerkDefinition {
        public string Id;
        public string Name;
        public string Description;
        public bool Unique;
        public string ReplacesPerk;
        public bool ShowInGUI;
    }
}
