/*
 * Holds per-user session counters for analytics and derives total play time from the previous
 * sessions plus the running one.
 */
namespace App.Usr.Data
{
    using Lib;

    public class AnalyticsData
    {

        #region PROPERTIES

        public long LastSessionStartTimestamp { get; set; }
        public long SessionNumber { get; set; }
        public long TotalTimeInGameInPreviousSessions { get; set; }

        public long TimeInGame
        {
            // Example: a previous total of 2000, UnixTimeNow() of 1005 and a start of 1000000 give
            // 2000 + (1005000 - 1000000) = 7000.
            get { return TotalTimeInGameInPreviousSessions + ((Ui.TimeUtils.UnixTimeNow() * 1000) - LastSessionStartTimestamp); }
        }

        public long PvpMatchesPlayed { get; set; }

        public long PveMatchesPlayed { get; set; }

        #endregion
    }
}
