/*
 * Holds per-quest task counters, claimed quest ids, and the daily and weekly regeneration
 * timestamps. The constructor does not create Claimed, so it stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace App.Usr.Data
{
  public class QuestProgress
  {
    public QuestProgress()
    {
      Progress = new List<ProgressData>();
    }

    public List<ProgressData> Progress { get; set; }
    public List<string> Claimed { get; set; }
    public long DailyRegenerationTimestamp { get; set; }
    public long WeeklyRegenerationTimestamp { get; set; }

    public class ProgressData
    {
      public string Id;
      public List<int> TaskProgress;
    }
  }
}
