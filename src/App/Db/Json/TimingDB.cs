/*
 * Attack timings by unit id; ConvertUnits uses 30% of AttackSpeed when absent.
 */
using System.Collections.Generic;

namespace App.Db.Json {

    public class TimingDb {

        public Dictionary<string, float> AttackTimings;
    }
}
