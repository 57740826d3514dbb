/*
 * Static helpers that answer world-map questions from the session's mission definitions, the map
 * progress data and the user's progress, and that read and write a few map UI flags through the
 * app's DataSaver. League numbers start at 1, and most lookups read league N at list position N -
 * 1; tier counts double as the number of the last tier. Ordering queries build a copy of all
 * missions sorted by league, tier and Order, then filter it down to main missions, so their
 * indices count only MapMain and MapPvp missions. Navigation and finish-button helpers combine
 * tier counts, finished-league counts and claimed quests.
 */
using App.Db;
using static App.Map.Def;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Map {
    public static class WorldMapUtils {

        public static int GetCurrentLeague() {
            return App.Root.Instance.Session.User.Progress.MapLeague;
        }

        /// <summary>
        /// Returns the zero-based position of missionId among the main missions of its own league
        /// and tier, ordered by Order. It returns -1 when the mission is not a main mission or sits
        /// in tier 0, because the filter drops it. Example: main missions with Order 1, 3 and 5 in
        /// the tier give 1 for the Order 3 mission.
        /// </summary>
        public static int GetMainMissionInTierOrder(string missionId) {
            var missions = GetSortedMissions();
            var mission = App.Root.Instance.Session.Data.Missions[missionId];
            var leagueIndex = mission.League;
            var tierIndex = mission.Tier;

            missions.RemoveAll(x => x.League != leagueIndex || x.Tier != tierIndex || !IsMainMission(x.MissionType) || x.Tier == 0);
            return missions.FindIndex(x => x.Id == missionId);
        }

        /// <summary>
        /// Same as the tier order but counted across the whole league, so the first main mission of
        /// tier 2 follows the last one of tier 1.
        /// </summary>
        public static int GetMainMissionInLeagueOrder(string missionId) {
            var missions = GetSortedMissions();
            var mission = App.Root.Instance.Session.Data.Missions[missionId];
            var leagueIndex = mission.League;
            missions.RemoveAll(x => x.League != leagueIndex || !IsMainMission(x.MissionType) || x.Tier == 0);
            return missions.FindIndex(x => x.Id == missionId);
        }

        /// <summary>
        /// Counts main missions across all leagues. A supplied list must already follow the
        /// GetSortedMissions ordering, and it is filtered in place, so the caller's list loses its
        /// non-main and tier 0 entries.
        /// </summary>
        public static int GetMainMissionAbsoluteOrder(string missionId, List<App.Db.Mission> sortedMissions = null) {
            if (sortedMissions == null) {
                sortedMissions = GetSortedMissions();
            }
            sortedMissions.RemoveAll(x => !IsMainMission(x.MissionType) || x.Tier == 0);
            return sortedMissions.FindIndex(x => x.Id == missionId);
        }

        /// <summary>
        /// Tier numbers run from 1 to the tier count, so with 4 tiers, tier 4 and anything above
        /// answer true.
        /// </summary>
        public static bool IsLastTier(int league, int tier) {
            return tier >= GetTierInLeagueCount(league);
        }

        public static bool IsCurrentLeague(int league) {
            return GetCurrentLeague() == league;
        }

        /// <summary>
        /// Looks up the rewards entry at position leagueIndex and checks whether its LastMission id
        /// is among the user's completed missions.
        /// </summary>
        public static bool IsLastMissionInLeagueFinished(int leagueIndex) {
            var rewardsDef = App.Root.Instance.Session.Data.MapLeagueRewards[leagueIndex];

            string lastMissionId = rewardsDef.LastMission;

            return App.Root.Instance.Session.User.Progress.CompletedMissions.ContainsKey(lastMissionId);
        }

        /// <summary>
        /// Builds a new list of all mission definitions ordered by League, then Tier, then Order;
        /// the definitions collection itself is not reordered. List.Sort is not stable, so missions
        /// that share league, tier and Order may come out in any order.
        /// </summary>
        public static List<Mission> GetSortedMissions() {
            var missions = App.Root.Instance.Session.Data.Missions;
            var missionsCopy = missions.Values.Select(c => c).ToList();
            missionsCopy.Sort((m1, m2) => {
                if (m1.League < m2.League)
                    return -1;
                if (m1.League > m2.League)
                    return 1;

                if (m1.Tier < m2.Tier)
                    return -1;
                if (m1.Tier > m2.Tier)
                    return 1;

                return m1.Order.CompareTo(m2.Order);
            });
            return missionsCopy;
        }

        /// <summary>
        /// Finds missions whose PreviousMissionId points at missionId, so one mission can lead to
        /// several. An unknown missionId yields an empty list rather than null.
        /// </summary>
        public static List<string> GetNextMissions(string missionId) {
            List<string> missionIds = null;
            var missionDef = App.Root.Instance.Session.Data.Missions.TryGet(missionId);
            if (missionDef != null) {
                missionIds = App.Root.Instance.Session.Data.Missions.Where(x => x.Value.PreviousMissionId == missionId).Select(x => x.Key).ToList();
            }
            else {
                missionIds = new List<string>();
            }
            return missionIds;
        }

        /// <summary>
        /// True only when both ids are defined and the second mission directly follows the first.
        /// </summary>
        public static bool IsMissionSubsequent(string missionId1, string missionId2) {
            var mission1 = App.Root.Instance.Session.Data.Missions.TryGet(missionId1);
            var mission2 = App.Root.Instance.Session.Data.Missions.TryGet(missionId2);
            if (mission1 != null && mission2 != null) {
                return mission2.PreviousMissionId == mission1.Id;
            }
            return false;
        }

        /// <summary>
        /// Unlike the order helpers, this count does not drop tier 0, and it includes both main
        /// mission types.
        /// </summary>
        public static int GetMainMissionInTierCount(int leagueIndex, int tierIndex) {
            var missions =
                App.Root.Instance.Session.Data.Missions.Where(
                    x => x.Value.League == leagueIndex && x.Value.Tier == tierIndex && IsMainMission(x.Value.MissionType));
            return missions.ToList().Count;
        }

        /// <summary>
        /// Until the user finishes the mission named by Globals.AssetBundlesCheck, league 1 is
        /// reported as having a single tier. Otherwise the tier count is the length of MapProgress
        /// entry leagueIndex - 1.
        /// </summary>
        public static int GetTierInLeagueCount(int leagueIndex) {
            var user = App.Root.Instance.Session.User;
            if (leagueIndex == 1 && !user.IsMissionFinished(user.Data.Globals.AssetBundlesCheck)) {
                return 1;
            }
            return App.Root.Instance.Session.Data.MapProgress[leagueIndex - 1].Count;
        }

        /// <summary>
        /// Applies the same gate as GetTierInLeagueCount and reports one league until that mission
        /// is finished.
        /// </summary>
        public static int GetLeaguesCount() {
            var user = App.Root.Instance.Session.User;
            if (!user.IsMissionFinished(user.Data.Globals.AssetBundlesCheck)) {
                return 1;
            }
            return App.Root.Instance.Session.Data.MapProgress.Count;

        }

        /// <summary>
        /// The league after the finished ones is open too: with 2 leagues finished, leagues 1 to 3
        /// are unlocked.
        /// </summary>
        public static bool IsLeagueUnlocked(int leagueIndex) {
            return leagueIndex <= App.Root.Instance.Session.User.Progress.LeaguesFinished + 1;
        }

        public static void SaveLastSelectedMission(string missionId) {
            var dataSaver = App.Root.Instance.DataSaver;
            dataSaver.Save("SelectedMission", missionId);
        }

        public static bool ExistsMissionDefinition(string missonId) {
            return App.Root.Instance.Session.Data.Missions.ContainsKey(missonId);
        }

        /// <summary>
        /// missionId must name a defined mission, since the definition's fields are read directly.
        /// </summary>
        public static LeagueTierPair GetLeagueTierPairForMissionId(string missionId) {
            var missionDef = App.Root.Instance.Session.Data.Missions.TryGet(missionId);
            return new LeagueTierPair(missionDef.League, missionDef.Tier);
        }

        /// <summary>
        /// Returns null when no id was saved, whereas GetLastPlayedMissionSelection returns an
        /// empty string, so callers test each one differently.
        /// </summary>
        public static string GetLastFinishedMissionId() {
            if (App.Root.Instance.DataSaver.HasKey("LastFinishedMission")) {
                return App.Root.Instance.DataSaver.GetString("LastFinishedMission");
            }
            return null; ;
        }

        public static void SaveLastPlayedMissionSelection(string missionId) {
            App.Root.Instance.DataSaver.Save("LastPlayedAnimMission", missionId);
        }

        public static void SavePlayedUnlockFinishButtonAnimation() {
            App.Root.Instance.DataSaver.Save("UnlockFinishButtonAnimationPlayed", true);
        }

        /// <summary>
        /// Deleting the key is enough to reset the flag, because
        /// WasUnlockFinishButtonAnimationPlayed checks only that the key is present, not its stored
        /// value.
        /// </summary>
        public static void ClearPlayedUnlockFinishButtonAnimation() {
            App.Root.Instance.DataSaver.DeleteKey("UnlockFinishButtonAnimationPlayed");
        }

        public static bool WasUnlockFinishButtonAnimationPlayed() {
            return App.Root.Instance.DataSaver.HasKey("UnlockFinishButtonAnimationPlayed");
        }

        public static string GetLastPlayedMissionSelection() {
            if (App.Root.Instance.DataSaver.HasKey("LastPlayedAnimMission")) {
                return App.Root.Instance.DataSaver.GetString("LastPlayedAnimMission");
            }
            return string.Empty;
        }

        public static void ClearLastFinishedMissionId() {
            App.Root.Instance.DataSaver.DeleteKey("LastFinishedMission");
        }

        /// <summary>
        /// Both regular and PvP map missions count as main missions for the ordering and counting
        /// helpers here.
        /// </summary>
        static bool IsMainMission(MissionTypes type) {
            return type == MissionTypes.MapMain || type == MissionTypes.MapPvp;
        }

        /// <summary>
        /// Picks the first unlocked main mission in the order GetMapProgress enumerates them, or
        /// null when none is unlocked.
        /// </summary>
        public static string GetLastUnlockedMainPathMissionId() {
            var missionsDict = App.Root.Instance.Session.User.GetMapProgress();
            var pairs = missionsDict.Where(x => x.Value.State == MissionState.Unlocked).ToList();
            pairs.RemoveAll(x => !IsMainMission(x.Value.Type));
            return pairs.Count > 0 ? pairs[0].Key : null;
        }

        /// <summary>
        /// A mission is active when it is a main mission, is unlocked in the user's map progress
        /// and is one of the last two main missions of its tier. Example: with 5 main missions in
        /// the tier, tier positions 3 and 4 qualify and positions 0 to 2 do not.
        /// </summary>
        public static bool IsMissionActive(string missionId) {
            bool active = false;
            var missionDef = App.Root.Instance.Session.Data.Missions[missionId];
            if (IsMainMission(missionDef.MissionType)) {
                var mapProgress = App.Root.Instance.Session.User.GetMapProgress();
                bool unlocked = mapProgress.Any(x => x.Key == missionId && x.Value.State == MissionState.Unlocked);
                if (unlocked) {
                    int tierMissionOrder = GetMainMissionInTierOrder(missionId);
                    int tierMainMissionCount = GetMainMissionInTierCount(missionDef.League, missionDef.Tier);
                    bool isActive = tierMissionOrder == tierMainMissionCount - 1;
                    bool isLastLocked = tierMissionOrder == tierMainMissionCount - 2;
                    if (isActive || isLastLocked) { // active either the last or the second last
                        active = true;
                    }
                }
            }
            return active;
        }

        /// <summary>
        /// Falls back in three steps: the saved selection if its definition still exists, then the
        /// first unlocked mission on the Main path, then Globals.FirstMissionId.
        /// </summary>
        public static string GetLastSelectedMissionId() {
            var dataSaver = App.Root.Instance.DataSaver;
            string lastSelected = null;
            if (dataSaver.HasKey("SelectedMission")) {
                string missionId = dataSaver.GetString("SelectedMission");
                if (ExistsMissionDefinition(missionId)) {
                    lastSelected = missionId;
                }
            }
            if (lastSelected == null) {
                var mapProgress = App.Root.Instance.Session.User.GetMapProgress();
                var pairs = mapProgress.Where(x => x.Value.State == MissionState.Unlocked && x.Value.Path == MissionPath.Main)
                    .ToList();
                lastSelected = pairs.Count > 0 ? pairs[0].Key : Globals.FirstMissionId;
            }
            return lastSelected;
        }
        
        /// <summary>
        /// Always returns a new pair and stops at both ends of the map. Example with 3 leagues of 4
        /// tiers: next from (2, 4) gives (3, 1), and next from (3, 4) stays at (3, 4); previous
        /// from (2, 1) gives (1, 4), and previous from (1, 1) stays at (1, 1).
        /// </summary>
        public static LeagueTierPair GetNeigbourRegion(int currentLeague, int currentTier, bool next) {
            LeagueTierPair neighbour = null;
            if (next) { // try to get next tier in this league otherwise move to next league   
                if (currentTier < GetTierInLeagueCount(currentLeague)) {  // next tier in this league
                    neighbour = new LeagueTierPair(currentLeague, currentTier + 1);
                } else {  // first or last tier in next league
                    var nextLeagueIdx = System.Math.Min(currentLeague + 1, GetLeaguesCount());
                    neighbour = new LeagueTierPair(nextLeagueIdx, nextLeagueIdx > currentLeague ? 1 : GetTierInLeagueCount(currentLeague));
                }
            } else { // try to get previous tier of this league or move to prev league
                if (currentTier > 1) { // prev tier in this league
                    neighbour = new LeagueTierPair(currentLeague, currentTier - 1);
                } else { // last (or first looping to first league) tier/region of the previous league
                    var prevLeagueIdx = System.Math.Max(currentLeague - 1, 1);
                    neighbour = new LeagueTierPair(prevLeagueIdx, prevLeagueIdx < currentLeague ? GetTierInLeagueCount(prevLeagueIdx) : 1);
                }
            }
            return neighbour;
        }

        /// <summary>
        /// Returns the definitions in one league and tier whose type is in missionTypes, sorted by
        /// ascending Order.
        /// </summary>
        public static List<Mission> GetMissionDefinitionFor(int league, int tier, List<MissionTypes> missionTypes) {
            List<Mission> missionDefinitions = new List<Mission>();
            missionDefinitions = App.Root.Instance.Session.Data.Missions.Where(x => x.Value.League == league && x.Value.Tier == tier &&
                        missionTypes.Contains(x.Value.MissionType)).Select(x => x.Value).ToList();

            missionDefinitions.Sort((a, b) => a.Order < b.Order ? -1 : 1);
            return missionDefinitions;
        }

        /// <summary>
        /// Walks every progress tile of the league in the user's MapProgress data and requires each
        /// tile's quest id to be claimed. A league with no tiles counts as finished.
        /// </summary>
        public static bool LeagueQuestsFinished(int league) { 
            List<ProgressTile> tiles = App.Root.Instance.Session.User.Data.MapProgress[league - 1];
            for (int i = 0; i < tiles.Count; ++i) { 
                if (!App.Root.Instance.Session.User.QuestProgress.Claimed.Contains(tiles[i].TileQuestId)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A league can be finished when its last mission is completed and the league is not yet
        /// counted as finished. Example: with 1 league finished and league 2's last mission done,
        /// league 2 answers true and league 1 answers false.
        /// </summary>
        public static bool CanFinishLeague(int league) {
            var rewardsDef = App.Root.Instance.Session.Data.MapLeagueRewards[league - 1];

            string lastMissionId = rewardsDef.LastMission;
            bool lastMissionFinished = App.Root.Instance.Session.User.Progress.CompletedMissions.ContainsKey(lastMissionId);
            int leaguesFinished = App.Root.Instance.Session.User.Progress.LeaguesFinished;
            bool leagueInProgress = league > leaguesFinished;

            return lastMissionFinished && leagueInProgress;
        }

        /// <summary>
        /// Compares against the count of finished leagues, so league 2 reads as finished once
        /// LeaguesFinished is 2 or more.
        /// </summary>
        public static bool IsLeagueFinished(int league) {
            return App.Root.Instance.Session.User.Progress.LeaguesFinished >= league;
        }

        //this function is used when you want to know where you are going to be, when moving the map, so you can pre-load the region views
        public static Vector3 GetPositonOfRegionOnTheLeft(MapCam cam, IMapRegionController region) {
            // Keeps the region's y and z and sets x to the viewport's left edge minus half the
            // region width, so a region centred on its Position sits just off-screen to the left.
            Vector3 point = region.Position;
            point.x = (cam.Camera.ViewportToWorldPoint(Vector3.zero) - region.Size * 0.5f).x;
            return point;
        }

        public static Vector3 GetPositonOfRegionOnTheRight(MapCam cam, IMapRegionController region) {
            // Mirrors the left version using the viewport's right edge plus half the width, so the
            // region sits just off-screen to the right.
            Vector3 point = region.Position;
            point.x = (cam.Camera.ViewportToWorldPoint(Vector3.one) + region.Size * 0.5f).x;
            return point;
        }
    }
}
