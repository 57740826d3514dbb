/*
 * Data record of match timing settings: enable flag, duration, boost start, boost length, boost
 * coefficient and a Crowns list of floats.
 */
using System.Collections.Generic;

namespace App.Db
{
    public class TimePhases
    {
        public bool Enabled;
        public float MatchDuration;
        public float BoostStart;
        public float BoostDuration;
        public float BoostCoef;

        public List<float> Crowns;
    }
}
