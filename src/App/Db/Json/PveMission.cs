/*
 * Plain data records for PvE and PvP mission definitions, plus IgnoredType, an empty class.
 */
namespace App.Db.Json
{
    /// <summary>
    /// Empty marker that ABDbMapping.GetTokenType returns when a "*" path segment reaches a type
    /// with no generic arguments.
    /// </summary>
    public class IgnoredType
    {
    }


    public class PveMission
    {
        public string Id;
        public int League;
        public int Region;
        public int Order;
        public string UnlocksThrough;
        public string EnemySummoner;
        public string AIPattern;
        public int EnrageTimer;
        public string Type;
        public string MapIcon;
    }

    public class PvpMission
    {
        public string Id;
        public int League;
        public int Region;
        public int Order;
        public string UnlocksThrough;
        public int MapTier;
        public int SummonerXp;
        public bool RegionEnd;
        public bool LeagueEnd;
        public string MapIcon;
        public int TeamPower;
    }
}
