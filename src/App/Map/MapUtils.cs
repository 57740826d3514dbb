using UnityEngine;
using System.Collections.Generic;
using static App.Map.Def;
using System;
using System.Linq;

namespace App.Map{
public static class MapUtils{

    public const string ARENA_1_PREV_MISSION_ID = "ep01_main15";
    public const string ARENA_1_NEXT_MISSION_ID = "ep02_main01";
    public const string ARENA_2_PREV_MISSION_ID = "ep02_main15";
    public const string ARENA_2_NEXT_MISSION_ID = "ep03_main01";

    public class MissionOrder{
        public int Episode;
        public int Mission;
    }

    /// <summary>
    /// Returns a dictionary with all missions, with their associated progress(MissionState). 
    /// </summary>
    static public Dictionary<string, MissionParam> GetMapProgress() {

        return Root.Instance.Session.User.GetMapProgress();
    }

    /// <summary>
    /// Returns the first unlocked mission from progress map
    /// </summary>
    static public string GetUnlockMissionId() {
        var id = string.Empty;

        // Returns the first Unlocked entry in the dictionary's enumeration order, or an empty
        // string if there is none.
        foreach (var it in Root.Instance.Session.User.GetMapProgress()) {
			if(it.Value.State == MissionState.Unlocked)
			{
				id = it.Key;
				// If the first unlocked mission opens the next episode and that arena has not been
				// played, the arena is reported instead.
				if(id == ARENA_1_NEXT_MISSION_ID && !WasArenaPlayed("ep01_arena01"))
				{
					id = "ep01_arena01";
				}
				else if(id == ARENA_2_NEXT_MISSION_ID && !WasArenaPlayed("ep02_arena01")){
					id = "ep02_arena01";
				}
				break;
			}
        }

        return id;
    }

	static public bool WasArenaPlayed(string arenaId)
	{
		// An arena counts as played as soon as its id exists as a saved key.
		return  Root.Instance.DataSaver.HasKey(arenaId);
	}

    static public bool IsEpisodeEqual(string episode1Id, string episode2Id) {
        return ConvertBDEnvironmentIdToMapFormat(episode1Id) == ConvertBDEnvironmentIdToMapFormat(episode2Id);
    }

    static public string ConvertBDEnvironmentIdToMapFormat(string dbenvironmentId) {
        // Strips " Hell" and " Hard", then all spaces. For example, "Episode 1 Hard" becomes
        // "Episode1".
        var result = dbenvironmentId.Replace(" Hell", string.Empty);
        result = result.Replace(" Hard", string.Empty);
        result = result.Replace(" ", string.Empty);
        return result;
    }

    static public string GetLastFinishedMissionId() {
        return Root.Instance.DataSaver.HasKey("LastFinishedMission") ? Root.Instance.DataSaver.GetString("LastFinishedMission") : null;
    }

    /// <summary>
    /// Returns when last finished mission is not the same mission as last played mission,
    /// and out params will be filled with value
    /// </summary>
    static public bool IsNewMissionUnlocked(out string lastFinishedMissionId, out string newUnlockedMissionId) {
        lastFinishedMissionId = GetLastFinishedMissionId();
        newUnlockedMissionId = null;

        if (lastFinishedMissionId != null) {
            var dictionary = Root.Instance.Session.User.GetMapProgress();
            newUnlockedMissionId = GetUnlockMissionId();

            if (!string.IsNullOrEmpty(newUnlockedMissionId)) {

                var subsequent = IsMissionSubsequent(lastFinishedMissionId, newUnlockedMissionId);
                if (subsequent) {
                    string missionId = null;
                    if (Root.Instance.DataSaver.HasKey("LastPlayedAnimMission")) {
                        missionId = Root.Instance.DataSaver.GetString("LastPlayedAnimMission");
                    }
                    // True unless the unlock animation was already recorded for this same mission.
                    return string.IsNullOrEmpty(missionId) || missionId != newUnlockedMissionId;
                }
            }
        }

        return false;
    }

    static public bool IsMissionSubsequent(string missionId1, string missionId2) {

        // Arena ids have no "_main" part, so they are matched here before any parsing: an arena
        // follows only its previous mission.
        if (missionId2 == "ep01_arena01") {
            return missionId1 == ARENA_1_PREV_MISSION_ID;
        }

        if (missionId2 == "ep02_arena01") {
            return missionId1 == ARENA_2_PREV_MISSION_ID;
        }


        if (missionId1.IndexOf("_main") < 0 || missionId2.IndexOf("_main") < 0) {
            return false;
        }

        var sortedOrders = SortMissionToOrder();

        int episode = -1;
        int mission = -1;
        GetOrderFromMissionId(missionId1, out episode, out mission);
        int firstIndex = sortedOrders.FindIndex(x => x.Episode == episode && x.Mission == mission);

        GetOrderFromMissionId(missionId2, out episode, out mission);
        int secondIndex = sortedOrders.FindIndex(x => x.Episode == episode && x.Mission == mission);

        // Subsequent means the second mission sits right after the first in episode-then-mission
        // order.
        return firstIndex + 1 == secondIndex;
    }

    /// <summary>
    /// Returns a sorted list of missions by episode and mission orders
    /// </summary>
    static public List<MissionOrder> SortMissionToOrder() {
        var dictionary = Root.Instance.Session.User.GetMapProgress();
        var missionOrders = new List<MissionOrder>();
        foreach (var it in dictionary) {
            string missionId = it.Key;
            int mission = -1;
            int episode = -1;
            GetOrderFromMissionId(missionId, out episode, out mission);

            missionOrders.Add(new MissionOrder() { Mission = mission, Episode = episode });
            // The list is re-sorted after every add. The final order is by episode, then by
            // mission number.
            missionOrders.Sort((a, b) => {
                if (a.Episode < b.Episode) {
                    return -1;
                }
                else if (a.Episode == b.Episode) {
                    //same, check for the missions
                    if (a.Mission < b.Mission) {
                        return -1;
                    }
                    else if (a.Mission == b.Mission) {
                        return 0;
                    }
                }
                //default, b > a
                return 1;
            });
        }

        return missionOrders;
    }

    /// <summary>
    /// Accepts a missionId in a "ep01_main14" kind of format and returns the episodes order and mission id orders, in the out parameters.
    /// </summary>
    static public void GetOrderFromMissionId(string missionId, out int episode, out int mission) {
        // Expects ids like "ep01_main14", which gives episode 1 and mission 14. Ids without
        // "_main" throw.
        int underbarId = missionId.IndexOf("_main");
        episode = Int32.Parse(missionId.Substring(2, underbarId - 2));
        mission = Int32.Parse(missionId.Substring(underbarId + 5));
    }

    /// <summary>
    /// Returns if all missions of an episode are finished
    /// </summary>
    /// <param name="episodeId">Episode id</param>
    /// <returns>If all missions of the episode are finished</returns>
    static public bool IsEpisodeFinished(string episodeId) {

        var list = (from x in Root.Instance.Session.User.Data.Missions where IsEpisodeEqual(episodeId, x.Value.EpisodeId) select x).ToList();
        var progress = Root.Instance.Session.User.GetMapProgress();

        // The indexer throws if a mission is missing from progress. An episode with no missions
        // counts as finished.
        return list.All(x => progress[x.Key].State == MissionState.Finished);
    }

    /// <summary>
    /// Returns if at least one mmission of an episode is finished or unlocked
    /// </summary>
    /// <param name="episodeId">Episode id</param>
    /// <returns>If at least one mission of the episode is finished or unlocked</returns>
    static public bool IsEpisodeUnlocked(string episodeId) {

        var list = (from x in Root.Instance.Session.User.Data.Missions where IsEpisodeEqual(episodeId, x.Value.EpisodeId) select x).ToList();
        var progress = Root.Instance.Session.User.GetMapProgress();

        // An episode with no missions counts as not unlocked.
        return list.Any(x => progress[x.Key].State == MissionState.Finished || progress[x.Key].State == MissionState.Unlocked);
    }
}
}
