/*
 * Holds every loaded game definition table behind IData, from globals and unit stats to store,
 * league, quest and map data. DBUtils reads several of them to derive values: UnitStats
 * progressions by rarity, Spells by a unit's Speciality, Leagues by arena and index,
 * CumulativeCosts by type, and SpeedTextLabels by speed kind. The constructor sets nothing, so
 * every table stays null until it is assigned.
 */
namespace App.Db
{
	using System.Collections.Generic;
	using AI;
	using Lib;
	using Usr.Data;

	public class Data : IData
	{
		public Data()
		{
		}

		/// <summary>
		/// Contains general information about game.
		/// </summary>
		public Globals      Globals { get; set; }

		public List<StartingGearItem>                  StartingGear      { get; set; }
		public DbDictionary<string, UnitDefinition>    Units             { get; set; }

		public DbDictionary<string, Mission> Missions { get; set; }
		public DbDictionary<string, ItemDefinition>   Items             { get; set; }
		/// <summary>
		/// The scripted AI patterns and missions, held as a ScriptedAIDb that saves and loads on
		/// its own.
		/// </summary>
		public ScriptedAIDb                  AiDb        { get; set; }

		/// <summary>
		/// Utility functions that query user data.
		/// </summary>
		public DBUtils                       Utils       { get; set; }
		public List<UserLevelDefinition>               UserLevels        { get; set; }
		/// <summary>
		/// Per-rarity arrays that the DBUtils scaling methods index at level minus one.
		/// </summary>
		public UnitStatsProgression                    UnitStats         { get; set; }
		public DbDictionary<string, SpellDefinition>   Spells            { get; set; }
		public DbDictionary<string, PerkDefinition>    Perks             { get; set; }
		public DbDictionary<string, FactionDefinition> Factions          { get; set; }
		public DbDictionary<string, List<StoreItem>>    StoreItems        { get; set; }
		public DbDictionary<string, List<StorePackage>> StorePackages     { get; set; }
		public DbDictionary<string, QuestDefinition>   Quests            { get; set; }
		
		/// <summary>
		/// Keyed by arena; GetLeague indexes each list directly, so the order of leagues matters.
		/// </summary>
		public Dictionary<string, List<LeagueDefinition>> Leagues { get; set; }
		public List<PvpMissionReward>                     PvpMissionRewards { get; set; }
		
		public LinkedList<string>       Tokens            { get; set; }
		
		public DbDictionary<string, OverrideTestTeam> OverrideTestTeams { get; set; }
		public List<TutorialStep>                     TutorialFlow      { get; set; }

		public DbDictionary<string, ChestDefinition>          Chests        { get; set; }
		/// <summary>
		/// Each type's list is a price ladder: GetDirectCumulativeCost walks it by the user's
		/// repeat counter, while GetLinearCumulativeCost reads only the first Coef.
		/// </summary>
		public DbDictionary<string, List<CumulativeCost>>     CumulativeCosts { get; set; }
		public DbDictionary<string, EnemySummonerDefinition>  EnemySummoners { get; set; }
		public DbDictionary<string, List<UnitIntro>>          UnitIntros { get; set; }

		public DbDictionary<string, SlotChestDefinition>      SlotChests { get; set; }
		public DbDictionary<string, InviteTaskDefinition>     InviteTasks { get; set; }
		public List<SummonerGearDefinition>                   SummonerGear { get; set; }
		public Dictionary<int, List<LeagueUnlock>>            LeagueUnlocks { get; set; }
		public List<List<ProgressTile>>                       MapProgress { get; set; }
		public List<MapLeagueRewards>                         MapLeagueRewards { get; set; }
		public TimePhases                                     TimePhases { get; set; }

		/// <summary>
		/// Speed labels per speed kind ("Movement", "Attack").
		/// </summary>
		public DbDictionary<string, List<SpeedTextLabel>>     SpeedTextLabels { get; set; }
	}
}
