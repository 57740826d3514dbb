/*
 * Describes a fixed team for a given mission: CreateTestTeam returns a team filled by AddUnit for
 * known mission ids, and an empty team for any other id. Each entry gives a unit prototype id, a
 * level, whether the unit is in the party and any extra perks.
 */
using System.Collections.Generic;
using System.Linq;

namespace App.Db
{
    public class OverrideTestTeam
    {
        public class UnitConfig
        {
            public string Id;
            public int Level;
            public bool InParty;
            public List<string> ExtraPerks;
        }

        public List<UnitConfig> Team;

        public static OverrideTestTeam CreateTestTeam(string missionId)
        {
            var result = new OverrideTestTeam
            {
                Team = new List<UnitConfig>()
            };
            // Only ep01_main01 adds units; the other listed ids, like unknown ids, return an empty
            // team.
            switch (missionId)
            {
                case "ep01_main01":
                    result.AddUnit("Peasant1", 10, false, "Living_Bomb");
                    result.AddUnit("Grandpa1", 10, false, "Living_Bomb", "Hordekiller");
                    break;
                case "ep03_main01":
                    break;
                case "ep03_main02":
                    break;
            }

            return result;
        }

        /// <summary>
        /// Null or empty perk names are dropped, so passing none gives an empty ExtraPerks list.
        /// </summary>
        public void AddUnit(string prototypeId, int level, bool inParty, params string[] perks)
        {
            Team.Add(new UnitConfig()
            {
                Id = prototypeId,
                Level = level,
                InParty = inParty,
                ExtraPerks = new List<string>(perks.Where(x => !string.IsNullOrEmpty(x)))
            });
        }
    }
}
