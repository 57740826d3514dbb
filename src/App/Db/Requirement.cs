/*
 * Pairs a level with mission ids; Missions starts as an empty list.
 */
using System.Collections.Generic;

namespace App.Db {
    public class Requirement {
        public Requirement() {
            Missions = new List<string>();
        }

        public int Level { get; set; }
        public List<string> Missions;
    }
}
