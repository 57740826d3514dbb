/*
 * Static helpers that read arena data from the session held by Root.Instance. They return the
 * user's league index and trophies for an arena, the arena's league definitions, whether a quest
 * is the PvP quest for a given arena and league, and a sort order for PvP quest categories.
 */
using App.Usr;
using App.Db;
namespace App.Ui
{
	public static class ArenaUtils
	{
		public static int GetLeagueIndex (string arenaId)
		{
			User user = Root.Instance.Session.User;
			// A null LeagueIndexes map or an arena missing from it gives league 0.
			return user.LeagueIndexes != null && user.LeagueIndexes.ContainsKey (arenaId) ? user.LeagueIndexes [arenaId] : 0;
		}

		public static App.Db.LeagueDefinition GetLeagueDefinition (string arenaId, int leagueIndex)
		{
			// An index at or past the arena's league count returns null instead of throwing.
			if (leagueIndex < Root.Instance.Session.Data.Leagues[arenaId].Count)
				return Root.Instance.Session.Data.Leagues [arenaId] [leagueIndex];
			return null;
		}

		public static System.Collections.Generic.List<LeagueDefinition> GetLeaguesDefinition (string arenaId)
		{
			return Root.Instance.Session.Data.Leagues [arenaId];
		}

		/// <summary>
		/// The last league whose trophy band the player's trophies have reached, which is above
		/// the current league while that one is unfinished; 0 when none is reached.
		/// </summary>
		public static int GetHighestLeagueIndex (string arenaId)
		{
			int trophies = GetTrophies (arenaId);
			// FindLastIndex returns -1 when trophies are below every Start, and Max turns that
			// into 0. With starts 0, 400 and 800 and 500 trophies, the result is index 1.
			return System.Math.Max (0, GetLeaguesDefinition (arenaId).FindLastIndex (x => trophies >= x.Start));
		}

		public static int GetTrophies (string arenaId)
		{
			if (Root.Instance.Session.User.Trophies.ContainsKey (arenaId))
				return Root.Instance.Session.User.Trophies [arenaId];
			return 0;
		}

		public static bool IsPvpQuestForArenaAndLeague (string questId, string arenaId, int leagueIndex)
		{
			Lib.DbDictionary<string, QuestDefinition> quests = Root.Instance.Session.Data.Quests;

			// The quest type must match the arena, and the id may hold the 1-based league number
			// with or without a leading zero. For leagueIndex 0, ids containing "League1" or
			// "League01" match.
			return quests [questId].QuestType == "Pvp_" + arenaId && (questId.Contains ("League" + (leagueIndex + 1)) || questId.Contains ("League0" + (leagueIndex + 1)));
		}

		public static int GetPVPQuestCategoryOrder (string category)
		{
			switch (category) {
			case "Easy":
				return 0;

			case "Normal":
				return 1;

			case "Hard":
				return 2;

			default:
				// Unknown categories are logged and get -1, which sorts them before Easy.
				Dbg.Log.Error ("ArenaUtils.GetCategoryOrder() unknown pvp quest category: " + category);
				return -1;
			}
		}

	}
}
