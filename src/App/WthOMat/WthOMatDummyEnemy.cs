/*
 * Placeholder opponent profile at level 1 with the default body, league index 1 for a single arena
 * key, and an empty unit list.
 */
using System.Collections.Generic;
using App.Usr.Data;

namespace App.WthOMat
{
    public class WthOMatDummyEnemy: UserInfo
    {
        public WthOMatDummyEnemy() : base()
        {
            LastKnownLevel = 1;
            Customization = new CustomizationConfig();
            Customization.BodyId = "SummonerMale";
            LeagueIndexes = new Dictionary<string, int>(){{"ep01_arena01", 1}};
            Units = new List<PublicUnit>();
        }
    }
}
