/*
 * Maps string keys to Progression records, each holding integer lists for copies, damage, HP, SC
 * and XP.
 */
using System.Collections.Generic;

namespace App.Db {
    public class UnitStatsProgression {
        public Dictionary<string, Progression> Progressions;

        public class Progression {
            public List<int> Copies;
            public List<int> Damage;
            public List<int> HP;
            public List<int> SC;
            public List<int> XP;
        }
    }
}
