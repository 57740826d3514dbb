/*
 * One league within an arena. ConvertLeagues groups definitions by Arena and orders each group by
 * ascending Start.
 */
#region

using JetBrains.Annotations;

#endregion

namespace App.Db {

    public class LeagueDefinition {

        public string Arena;

        public string League;

        public int Start;

        public int End;

        /// <summary>
        /// UsedImplicitly tells JetBrains analyzers that the field is set outside visible code,
        /// here by deserialization.
        /// </summary>
        [UsedImplicitly]
        public int TrophyReward;

        [UsedImplicitly]
        public int MedalReward;

        public string ArenaName;

        public string LeagueName;

        public string LeagueVictoryCard;

        public string LeagueVictoryCardAmount;
    }
}
