/*
 * Mirrors the layout of the game data JSON so Json.NET can fill it; member names match the JSON
 * keys, and both public fields and public properties are populated. DbConverter either passes
 * these tables into Data as they are or rebuilds them into runtime types.
 */
using System.Collections.Generic;
using Lib;
using App.Db.AI;

namespace App.Db.Json {
	public class JsonDb {
		
		public DbDictionary<string, List<SeasonalReward>> SeasonRewards{
			get;
			set;
		}
		
		public List<LeagueDefinition> Leagues{
			get;
			set;
		}
		
		public DbDictionary<string, FactionDefinition> Factions;
		
		
		public DbDictionary<string, Material> Items;
		
		public DbDictionary<string, List<MinionSpawn>> MissionMinions;
		
		public DbDictionary<string, Mission> Missions;

		
		public DbDictionary<string, PerkDefinition> Perks;
		
		public List<PvpMissionReward> PvpMissionRewards {
			get;
			set;
		}
		public DbDictionary<string, List<OverrideTeamUnit>> OverrideTeams {
			get;
			set;
		}
		
		public DbDictionary<string, EnemySummonerDefinition> EnemySummoners;
		
		public StatsProgression UnitStatsProgression;

		public List<TutorialStep> TutorialFlow {
			get;
			set;
		}

		
		public DbDictionary<string, UnitAttributes> Minions;
		
		/// <summary>
		/// Keyed by unit Id; ConvertUnits may insert a Cleave perk into these lists.
		/// </summary>
		public DbDictionary<string, List<UnitPerk>> MinionPerks;

		public DbDictionary<string, ChestDefinition> Chests{
			get;
			set;
		}

		public DbDictionary<string,List<UnitIntro>> MinionIntros { get; set; }
		
		/// <summary>
		/// Must hold at most one fewer entry than UserHealth, since ConvertUserStats reads
		/// UserHealth[i + 1] for level i.
		/// </summary>
		public List<UserLevelDefinition> UserProgression;
		
		/// <summary>
		/// Entry 0 is not read; entry i + 1 gives the health for UserProgression[i].
		/// </summary>
		public List<int> UserHealth;
		
		public DbDictionary<string, List<CumulativeCost>> CumulativeCosts;
		
		public DbDictionary<string, SpellDefinition> Spells;
		
		public List<StartingGearItem> StartingGear;

		/// <summary>
		/// Raw text values; Globals decides per entry whether it is numeric.
		/// </summary>
		public DbDictionary<string, string> Globals;
		
		public DbDictionary<string, List<StoreItem>> StoreItems;
		
		public DbDictionary<string, List<StorePackage>> StorePackages;
		
		public DbDictionary<string, QuestDefinition> Quests;
		
		public TimingDb TimingDb;
		
		public EnvDb Env;

		public ScriptedAIDb Ai;

		public DbDictionary<string, SlotChestDefinition> SlotChests;

		public DbDictionary<string, InviteTaskDefinition> InviteTasks;

		public List<SummonerGearDefinition> SummonerGear;

		public Dictionary<int, List<LeagueUnlock>> LeagueUnlocks;

		public List<List<ProgressTile>> MapProgress;

		public List<MapLeagueRewards> MapLeagueRewards;

		public TimePhases TimePhases;

		public DbDictionary<string, List<SpeedTextLabel>> SpeedTextLabels;
	}
}
