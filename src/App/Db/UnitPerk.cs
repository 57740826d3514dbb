/*
 * Pairs a perk id string with a star number.
 */
namespace App.Db {
    public class UnitPerk {
        public string Perk;
        public int Star;
    }
}
