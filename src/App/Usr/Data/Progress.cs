/*
 * Tracks the player's campaign progress: when each mission was last completed, battle and kill
 * counters, map league and region, and finished leagues.
 */
using System;
using System.Collections.Generic;

namespace App.Usr.Data
{
  public class Progress
  {
    public Progress()
    {
      CompletedMissions = new Dictionary<string, MissionRecord>();
    }

    public Dictionary<string, MissionRecord> CompletedMissions { get; set; }
    public int MinionsKilled { get; set; }
    public int PveBattlesWon { get; set; }
    public int PvpBattlesWon { get; set; }
    public int MapLeague { get; set; }
    public int MapRegion { get; set; }
    public int LeaguesFinished { get; set; }

    /// <summary>
    /// Overwrites any earlier record for the same mission id.
    /// </summary>
    public void UpdateMissionRecord(string missionId, MissionRecord result)
    {
      CompletedMissions[missionId] = result;
    }
    
    /// <summary>
    /// Clears only the mission records; the counters and map fields keep their values.
    /// </summary>
    public void ResetProgress()
    {
      CompletedMissions.Clear();
    }
    
    public class MissionRecord
    {
      public MissionRecord(DateTime lastRun)
      {
        LastRun = lastRun;
      }

      public DateTime LastRun { get; set; }
    }
  }
}
