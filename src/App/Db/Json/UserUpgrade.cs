/*
 * Holds one user upgrade record as public fields, with no logic.
 */
namespace App.Db.Json {
    public class UserUpgrade {
        public string Id, Name, Description, Icon;
        public int Level, SC, HC;
        public string Type, Tree;
        public string Value;
        public int UpgradeSlot;
        public int Order;
    }
}
