/*
 * Chooses the region to show. It starts from the league and tier of the last selected mission,
 * switches to the last unlocked main-path mission when that mission directly follows the last
 * finished one, and falls back to tier 1 of the current league when the chosen league is locked.
 */
namespace Map
{
    public class CurrentRegionResolver : ICurrentRegionResolver
    {
        public LeagueTierPair Resolve()
        {
            string lastSelected = WorldMapUtils.GetLastSelectedMissionId();
            LeagueTierPair currentRegion = WorldMapUtils.GetLeagueTierPairForMissionId(lastSelected);

            string lastCompleted = WorldMapUtils.GetLastFinishedMissionId();
            string lastUnlocked = WorldMapUtils.GetLastUnlockedMainPathMissionId();

            // if last mission completed was one tier back, 
            // we follow this if we are in correct league
            if (lastCompleted != null && lastUnlocked != null && WorldMapUtils.IsMissionSubsequent(lastCompleted, lastUnlocked))
            {
                currentRegion = WorldMapUtils.GetLeagueTierPairForMissionId(lastUnlocked);
            }

            // This check also covers a region that was taken from lastUnlocked.
            if (!WorldMapUtils.IsLeagueUnlocked(currentRegion.LeagueIndex))
            {
                currentRegion.LeagueIndex = WorldMapUtils.GetCurrentLeague();
                currentRegion.TierIndex = 1;
            }

            return currentRegion;
        }
    }
}
