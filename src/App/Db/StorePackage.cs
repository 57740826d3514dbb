/*
 * Describes one gem package: gem and bonus amounts plus identifying strings.
 */
namespace App.Db {
    public class StorePackage {
        public int GemAmount;
        public int BonusGems;
        public string ID, Type, IconName, Name;
    }
}
