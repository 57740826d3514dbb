/*
 * Static queries used by card screens: comparing teams, listing unit definitions for faction or
 * spell panels, finding league unlocks, and reading quest-based card unlock progress. Unit
 * definitions and quests come from the session data; ownership, teams and quest progress come from
 * the session user. Faction and inventory listings leave out units not marked InTheGame and keys
 * starting with "MB_". GetNewUnitIdsFrom filters reward units against a given list of owned ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Usr;
using App.Usr.Data;
using UnityEngine;

namespace App.Ui
{
	public static class CardUtils
	{
		// STATIC

		public static bool IsTeamEqual (List<CardInfo> unitInfos1, List<CardInfo> unitInfos2)
		{
			// Compares only the first MaxInTeam slots, so both lists need at least that many
			// entries. [A, null] matches [A, null], but not [A, B].
			for (int i = 0; i < CardTeams.MaxInTeam; i++)
			{
				int notNull1 = unitInfos1[i] != null ? 1 : 0;
				int notNull2 = unitInfos2[i] != null ? 1 : 0;
				int notNullDiff = notNull1 - notNull2;
				int notNullSum = notNull1 + notNull2;
				if (notNullDiff != 0)
				{
					return false;
				}

				// Once the diff check has passed, a positive sum means both slots are filled, so
				// comparing their Ids is safe from nulls.
				if (notNullSum > 0 && unitInfos1[i].Id != unitInfos2[i].Id)
				{
					return false;
				}
			}

			return true;
		}

		public static List<string> GetUnitsId (List<CardInfo> unitInfos)
		{
			List<string> ids = new List<string>();
			// Keeps slot positions: an empty slot becomes a null id.
			unitInfos.ForEach(x => ids.Add(x == null ? null : x.Id));
			return ids;
		}

		public static string GetFactionPanelForCard (UnitDefinition unitDef)
		{
			// Every spell goes to the single "Spells" panel; other units go under their faction
			// name.
			return unitDef.UnitType.Equals("Spell") ? "Spells" : unitDef.Faction;
		}

		public static List<UnitDefinition> GetUnitDefsForFactionPanel (string panelName)
		{
			List<UnitDefinition> unitList = null;
			if(panelName.Equals("Spells"))
			{
				unitList = GetSpells();
			}
			else
			{
				unitList = GetUnitsFromFactionIgnoreSpells(panelName);
			}

			return unitList;
		}

		public static List<UnitDefinition> GetSpells ()
		{
			return Data().Units.Where(x => x.Value.UnitType.Equals("Spell") && x.Value.InTheGame).Select(x => x.Value).ToList();
		}

		public static List<UnitDefinition> GetUnitsFromFactionIgnoreSpells (string factionName)
		{
			return Data().Units.Where(x => x.Value.Faction.Equals(factionName) && !x.Value.UnitType.Equals("Spell") && x.Value.InTheGame && !x.Key.StartsWith("MB_", StringComparison.Ordinal)).Select(x => x.Value).ToList();
		}

		public static List<UnitDefinition> GetUnitsFromFaction (string factionName)
		{
			return Data().Units.Where(x => x.Value.Faction.Equals(factionName) && x.Value.InTheGame && !x.Key.StartsWith("MB_", StringComparison.Ordinal)).Select(x => x.Value).ToList();
		}

		public static int GetLeagueForUnlockedItem (string itemId)
		{
			// Returns the first league, in the dictionary's enumeration order, whose unlock list
			// contains the item, or -1 if none does.
			foreach (KeyValuePair<int, List<LeagueUnlock>> leagueUnlock in Root.Instance.Session.Data.LeagueUnlocks)
			{
				if (leagueUnlock.Value.Find(x => x.UnlockId == itemId) != null)
				{
					return leagueUnlock.Key;
				}
			}

			return -1;
		}

		public static List<LeagueUnlock> GetLeagueUnlocks (int league)
		{
			if (Data().LeagueUnlocks.ContainsKey(league))
			{
				return Data().LeagueUnlocks[league];
			}
			// An unknown league yields a new empty list rather than null.
			return new List<LeagueUnlock>();
		}

		public static QuestDefinition GetQuestDefinition (string questId)
		{
			QuestDefinition questDef = null;
			Data().Quests.TryGetValue(questId, out questDef);
			return questDef;
		}

		public static QuestProgress.ProgressData GetQuestProgress (string questId)
		{
			return User().QuestProgress.Progress.Find(x => x.Id == questId);
		}

		public static bool IsQuestClaimed (string questId)
		{
			return User().QuestProgress.Claimed.Contains(questId);
		}

		public static bool IsCardUnlockable (string cardId)
		{
			// Quest
			QuestProgress.ProgressData questProgress = GetQuestProgress(cardId);
			// Quest progress is looked up by the card id, so a card counts as unlockable when the
			// user has progress on a quest with the same id.
			return(questProgress != null);
		}

		public static List<UnitDefinition> GetInventoryUnitDefs (bool inventoryOnly)
		{
			// With inventoryOnly, cards currently in a party are excluded.
			return User().Data.Units.Where(x => x.Value.InTheGame && !x.Key.StartsWith("MB_", StringComparison.InvariantCulture) && (!inventoryOnly || !User().Teams.IsCardInParty(x.Key))).Select(x => x.Value).ToList();
		}

		public static bool IsCardInTeam (string unitId)
		{
			return User().Teams.IsCardInParty(unitId);
		}

		public static bool IsCardOwned (string cardId)
		{
			return Root.instance.Session.User.Cards.ContainsKey(cardId);
		}

		public static CardUnlockProgress GetCardUnlockProgress (string cardId)
		{
			Lib.DbDictionary<string, QuestDefinition> quests = Data().Quests;
			var cardProgress = new CardUnlockProgress();
			// Only the first task of the card's quest counts. For example, progress 7 against a
			// task count of 10 gives 7/10 with IsUnlockReady false.
			QuestProgress.ProgressData questProgress = GetQuestProgress(cardId);

			if (questProgress == null)
			{
				cardProgress.IsUnlockAvailable = false;
			}
			else
			{
				var questDef = quests[cardId];
				questProgress = GetQuestProgress(cardId);
				cardProgress.CounterActual = questProgress.TaskProgress[0];
				cardProgress.CounterRequired = questDef.Tasks[0].Count;
				cardProgress.IsUnlockAvailable = true;
				cardProgress.IsUnlockReady = questProgress.TaskProgress[0] >= questDef.Tasks[0].Count;
				cardProgress.QuestId = questDef.Id;
			}

			return cardProgress;
		}

		public static List<string> GetNewUnitIdsFrom(List<Reward> rewards, List<string> ownedUnits)
		{
			List<string> newUnits = new List<string>();
			for (int i = 0; i < rewards.Count; i++)
			{
				newUnits.AddRange(rewards[i].Units.Keys);
			}

			// Collects unit keys from every reward, removes duplicates, then drops any id in
			// ownedUnits.
			newUnits = newUnits.Distinct().ToList();
			newUnits.RemoveAll(ownedUnits.Contains);

			return newUnits;
		}

		// PRIVATE

		private static IData Data ()
		{
			return Root.Instance.Session.Data;
		}

		private static IUser User ()
		{
			return Root.Instance.Session.User;
		}
	}
}
