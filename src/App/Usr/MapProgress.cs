/*
 * Holds a map progress snapshot: league, tier and missions by key. The setters are private, but
 * the missions dictionary is kept as the same instance that was passed in.
 */
using System.Collections.Generic;
using static App.Map.Def;

namespace App.Usr
{
    public class MapProgress
    {
        public MapProgress(int league, int tier, Dictionary<string, MissionParam> missions)
        {
            this.League = league;
            this.Tier = tier;
            this.Missions = missions;
        }

        public int League { get; private set; }

        public int Tier { get; private set; }

        public Dictionary<string, MissionParam> Missions { get; private set; }
    }
}
