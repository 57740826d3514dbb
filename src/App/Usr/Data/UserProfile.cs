/*
 * Gathers the local player's whole state: identity and appearance, level and XP, currencies and
 * stamina, trophies, progress, items, cards and teams, friends, inbox, timed effects and locks,
 * quests, offers, chest slots and unlocked gear. The constructor creates the customization,
 * progress, items, cards, friends, both effect lists, chest slots, last battle and gear list, and
 * starts LastUnitId at 1. Stamina, Trophies, LeagueIndexes, CurrentPvpTarget, Inbox,
 * QuestProgress, AnalyticsData, Offers and DoublableReward stay null until assigned.
 */
using System;
using System.Collections.Generic;
using Lib;

namespace App.Usr.Data
{
  public class UserProfile
  {
    public UserProfile()
    {
      Customization = new CustomizationConfig();
      Progress = new Progress();
      Items = new DbDictionary<string, int>();
      Cards = new CardTeams();
      LastUnitId = 1;
      Friends = new Friends();
      TimedEffects = new List<TimedUserEffect>();
      TimedLocks = new List<TimedUserEffect>();
      ChestSlots = new List<ChestSlot>();
      LastBattle = new BattleProgress();
      UnlockedSummonerGear = new List<string>();
    }

    public string Name { get; set; }
    public string Id { get; set; }
    public CustomizationConfig Customization { get; set; }
    public int Level { get; set; }
    public int CurrentXp { get; set; }
    public int SoftCurrency { get; set; }
    public int HardCurrency { get; set; }
    public TimedCurrency Stamina { get; set; }
    public Dictionary<string, int> Trophies { get; set; }
    public Dictionary<string, int> LeagueIndexes { get; set; }
    public string ClanKey { get; set; }
    public Progress Progress { get; set; }
    public DbDictionary<string, int> Items { get; set; }
    public CardTeams Cards { get; set; }
    public int TeamPower { get; set; }
    public int LastUnitId { get; set; }
    public BattleProgress LastBattle { get; set; }
    public Friends Friends { get; set; }
    public UserInfo CurrentPvpTarget { get; set; }
    public UserInbox Inbox { get; set; }
    public string WorldVersion { get; set; }
    public List<TimedUserEffect> TimedEffects { get; set; }
    public List<TimedUserEffect> TimedLocks { get; set; }
    public QuestProgress QuestProgress { get; set; }
    public AnalyticsData AnalyticsData { get; set; }
    public Offers Offers { get; set; }
    public List<ChestSlot> ChestSlots { get; set; }
    public List<string> UnlockedSummonerGear { get; set; }
    public App.Db.Reward DoublableReward { get; set; }
  }
}
