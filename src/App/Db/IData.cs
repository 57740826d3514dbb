/*
 * Read-only view of the loaded game definitions: one Globals object, string-keyed DbDictionary
 * tables (units, missions, items, spells, perks, quests, chests and more), plain lists where order
 * matters (user levels, tutorial steps, summoner gear, map progress) and a few plain dictionaries.
 * Every member has only a getter, so readers cannot replace a table, but they can still change the
 * collections it returns.
 */
namespace App.Db
{
	using System.Collections.Generic;
	using AI;
	using Lib;

	/// <summary>
	/// The loaded game definitions, as the rest of the game reads them (see Data).
	/// </summary>
	public interface IData
	{
		Globals      Globals { get; }

		DbDictionary<string, UnitDefinition>    Units             { get; }

		DbDictionary<string, Mission> Missions { get; }
		DbDictionary<string, ItemDefinition>   Items             { get; }
		ScriptedAIDb                  AiDb        { get; }

		DBUtils                       Utils       { get; }
		List<UserLevelDefinition>               UserLevels        { get; }
		DbDictionary<string, SpellDefinition>   Spells            { get; }
		DbDictionary<string, PerkDefinition>    Perks             { get; }
		/// <summary>
		/// Store items and packages are grouped: each key maps to a list of entries, not to a
		/// single one.
		/// </summary>
		DbDictionary<string, List<StoreItem>>    StoreItems        { get; }
		DbDictionary<string, List<StorePackage>> StorePackages     { get; }
		DbDictionary<string, QuestDefinition>   Quests            { get; }

		Dictionary<string, List<LeagueDefinition>> Leagues { get; }

		LinkedList<string>       Tokens            { get; }

		List<TutorialStep>                     TutorialFlow      { get; }

		DbDictionary<string, ChestDefinition>          Chests        { get; }
		DbDictionary<string, EnemySummonerDefinition>  EnemySummoners { get; }
		DbDictionary<string, List<UnitIntro>>          UnitIntros { get; }

		DbDictionary<string, SlotChestDefinition>      SlotChests { get; }
		DbDictionary<string, InviteTaskDefinition>     InviteTasks { get; }
		List<SummonerGearDefinition>                   SummonerGear { get; }
		/// <summary>
		/// Keyed by an int, unlike the string-keyed tables above.
		/// </summary>
		Dictionary<int, List<LeagueUnlock>>            LeagueUnlocks { get; }

		/// <summary>
		/// Map regions per map league, in league then tier order.
		/// </summary>
		List<List<ProgressTile>>                       MapProgress { get; }
		List<MapLeagueRewards>                         MapLeagueRewards { get; }
		TimePhases                                     TimePhases { get; }
	}
}
