/*
 * A mutable pair of league and tier indices, where -1 in either field makes IsValid false.
 */
using UnityEngine;

namespace Map
{
    public class LeagueTierPair
    {
        public int LeagueIndex;
        public int TierIndex;

        public LeagueTierPair(int leagueIndex, int tierIndex)
        {
            LeagueIndex = leagueIndex;
            TierIndex = tierIndex;
        }

        public bool IsValid()
        {
            return LeagueIndex != -1 && TierIndex != -1;
        }
    }
}
