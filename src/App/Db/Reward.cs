using System.Collections.Generic;

namespace App.Db {
    /// <summary>
    /// Units starts empty, so adding two rewards that carry no units still works.
    /// </summary>
    public class Reward {
        public int Soft;
        public int Hard;
        public int Trophies;
        public int Experience;
        public Dictionary<string, int> Units = new Dictionary<string, int>();

        /// <summary>
        /// Merges extension into source in place and returns the same source object. Equal keys are
        /// summed, for example 2 plus 3 gives 5.
        /// </summary>
        public static Dictionary<string, int> Add(Dictionary<string, int> source, Dictionary<string, int> extension) {
            foreach (var data in extension) {
                if (!source.ContainsKey(data.Key)) source.Add(data.Key, data.Value);
                else {
                    source[data.Key] += data.Value;
                }
            }

            return source;
        }


        /// <summary>
        /// The result gets its own Units dictionary, so neither operand changes.
        /// The integer sums are unchecked and can overflow.
        /// </summary>
        public static Reward operator +(Reward r1, Reward r2) {
            return new Reward { Soft = r1.Soft + r2.Soft, Hard = r1.Hard + r2.Hard, Trophies = r1.Trophies + r2.Trophies, Experience = r1.Experience + r2.Experience, Units = Add(new Dictionary<string, int>(r1.Units), r2.Units) };
        }
    }
}
