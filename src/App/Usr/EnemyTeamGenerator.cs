/*
 * Builds opponent UserInfo records for automatic and PvE battles. Both entry points call
 * CreateUnits. CreateUnits first adds any requested cards, then fills the remaining slots with
 * random one-star units from the allowed factions. Each random unit's type prefix comes from a
 * fixed pattern, and no two units share a prototype. CreateUnit then scales each unit's level down
 * by rarity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Battle;
using App.Db;
using App.Usr.Data;

namespace App.Usr
{
    public static class EnemyTeamGenerator
    {
        static Dictionary<string, int> abp;

        /// <summary>
        /// A teamSizeLimit of 0 means a team of six; the other profile fields get fixed starting
        /// values.
        /// </summary>
        public static UserInfo GenerateAuto(string id, int level, List<string> factions, IData data, BattleRandom rng, List<string> requestedCards = null, int teamSizeLimit = 0)
        {
            return new UserInfo()
            {
                LastKnownLevel = level,
                LastKnownTrophies = new Dictionary<string, int>(),
                LastMainMissionId = "ep01_main01",
                LeagueIndexes = new Dictionary<string, int>() { { "ep01_arena01", 1 } },
                Customization = new CustomizationConfig(),
                Id = id,
                Key = id,
                Name = id,
                TeamPower = 1,
                TimeOfLastAssist = new DateTime(),
                Units = CreateUnits(data, rng, id, level, teamSizeLimit == 0 ? 6 : teamSizeLimit, factions, requestedCards)
            };
        }

        static List<PublicUnit> CreateUnits(IData data, BattleRandom rng, string id, int teamLevel, int teamSize, List<string> factions,
            List<string> requestedCards)
        {
            List<PublicUnit> team = new List<PublicUnit>();
            // Requested cards count toward teamSize and are added even if they exceed it, in which
            // case no random units follow.
            if (requestedCards != null)
            {
                for (int x = 0; x < requestedCards.Count; x++)
                {
                    team.Add(CreateUnit(data, requestedCards[x], teamLevel));
                }
            }

            // Each random slot consumes one prefix in order: the first four are fixed and the last
            // two are each a random choice of two. At most six random slots can be filled, because
            // the pattern holds six entries.
            Queue<string> pattern = new Queue<string>(
                new List<string>
                {
                    "T",
                    "F",
                    "W",
                    "R",
                    rng.Next(2) == 0 ? "F" : "S",
                    rng.Next(2) == 0 ? "R" : "S"
                });

            // Units whose id starts with "MB_" and units outside the listed factions are never
            // candidates.
            List<KeyValuePair<string, UnitDefinition>> availableUnits = data.Units.Where(x => !x.Value.Id.StartsWith("MB_")
                                                                                              && factions.Contains(x.Value.Faction)).ToList();

            while (team.Count < teamSize)
            {
                // The exclusion list is rebuilt from the current team on every pass, so each new
                // unit's prototype differs from all earlier ones.
                team.Add(CreateRandomUnit(data, teamLevel, pattern.Dequeue(), rng, team.Select(x => data.Units[x.Id].PrototypeId).ToList(), availableUnits));
            }

            return team;
        }

        public static UserInfo GeneratePve(string missionId, IData data)
        {
            IUser user = Root.instance.Session.User;
            UserProfile userProfile = Root.instance.Session.UserProfile;
            BattleRandom rng = new BattleRandom();
            // Seeding from the mission id's hash makes the drone's name, level and units depend
            // only on that hash.
            rng.Init(missionId.GetHashCode());
            string id = "Drone" + rng.Next(10000);
            // The level is the profile level minus 4 plus a random offset, clamped to 1..60. For
            // profile level 3 with offset 0, the result is -1, which is clamped to 1.
            int level = Math.Min(60, Math.Max(1, userProfile.Level - 4 + rng.Next(9)));
            // The enemy team has as many units as the player's team.
            List<CardInfo> team = user.GetTeam((int) Battle.Components.CombatSide.Player);
            Mission mission = data.Missions[missionId];
            List<string> wipeFactions = new List<string>() {"Villagers", "Horde"};
            UserInfo ui = new UserInfo()
            {
                Id = id,
                Name = id,
                Customization = new CustomizationConfig(),
                LastKnownLevel = level,
                Units = CreateUnits(data, rng, id, level, team.Count, wipeFactions, null)
            };

            return ui;
        }

        static PublicUnit CreateUnit(IData data, string id, int level)
        {
            PublicUnit pu = new PublicUnit()
            {
                Id = id,
                Level = level,
                EquippedPerks = new List<string>(),
            };
            // Rare, Epic and Legendary units get 20/25, 15/25 and 10/25 of the level, never below
            // 1; other rarities keep it. At level 25 these give 20, 15 and 10, and level 2
            // Legendary gives 0.8, which is raised to 1.
            switch (data.Units[pu.Id].Rarity)
            {
                case "Rare":
                    pu.Level = (int) Math.Max(1f, level * 20f / 25f);
                    break;
                case "Epic":
                    pu.Level = (int) Math.Max(1f, level * 15f / 25f);
                    break;
                case "Legendary":
                    pu.Level = (int) Math.Max(1f, level * 10f / 25f);
                    break;
            }

            return pu;
        }

        static PublicUnit CreateRandomUnit(IData data, int level, string prefix, BattleRandom rng, List<string> exceptions,
            List<KeyValuePair<string, UnitDefinition>> availableUnits)
        {
            // A candidate must match the prefix, have exactly one star, and not share a prototype
            // with a unit already on the team.
            List<KeyValuePair<string, UnitDefinition>> candidates = availableUnits.Where(x =>
                x.Value.UnitType.StartsWith(prefix) && x.Value.Stars == 1 && !exceptions.Contains(x.Value.PrototypeId)).ToList();
            return CreateUnit(data, candidates[rng.Next(candidates.Count)].Value.Id, level);
        }
    }
}
