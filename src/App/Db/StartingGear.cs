/*
 * Holds starting currencies and keyed item counts; the two dictionaries stay null until assigned.
 * StartingGearItem holds one typed entry.
 */
using System.Collections.Generic;

namespace App.Db {
    public class StartingGear {
        public int SC;
        public int HC;
        public Dictionary<string, int> Minions;
        public Dictionary<string, int> Consumables;
    }

    public class StartingGearItem {
        public string Type;
        public string Value;
        public int Amount;
    }
}
