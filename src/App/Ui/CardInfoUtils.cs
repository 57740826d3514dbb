/*
 * Static helpers that compute a card's perk lists, copy counts, copies needed and stars. Level,
 * star and count rules come from the session data utilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Usr;
using App.Usr.Data;

namespace App.Ui
{
	public static class CardInfoUtils
	{
		/// <summary>
		/// Merges unlocked and equipped perks, then drops duplicates and ids starting with "#". For
		/// example, unlocked [a, #b] and equipped [a, c] give [a, c].
		/// </summary>
		public static List<string> GetUnlockedPerks(CardInfo unitInfo)
		{
			List<string> unlockedPerks = unitInfo.UnlockedPerks.Concat(unitInfo.EquippedPerks).Distinct().ToList();
			unlockedPerks.RemoveAll(x => x.StartsWith("#", StringComparison.Ordinal));
			return unlockedPerks;
		}

		public static List<UnitPerk> GetLockedPerks(UnitDefinition unitDef, List<string> unlockedPerks)
		{
			// Sorted by star; the sort is stable, so perks with the same star keep their
			// definition order.
			List<UnitPerk> lockedPerks = unitDef.Perks.OrderBy(x => x.Star).ToList();
			lockedPerks.RemoveAll(x => x.Perk.StartsWith("#", StringComparison.Ordinal));
			if (unlockedPerks != null)
			{
				// Skipped when unlockedPerks is null, which leaves every non-"#" perk listed as
				// locked.
				lockedPerks.RemoveAll(x => unlockedPerks.Contains(x.Perk));
			}
			return lockedPerks;
		}
		
		public static int GetPerkUnlockedLevel(int perkStars, string cardRarity)
		{
			return Data().Utils.GetLevelFromStars(perkStars, cardRarity);
		}

		public static KeyValuePair<int, int> GetCopiesCount(UnitDefinition unitDef, CardInfo cardInfo)
		{
			// Key is copies owned and Value is copies needed; an unowned card shows 0 against the
			// level-1 requirement.
			if (cardInfo != null)
			{
				return new KeyValuePair<int, int>(cardInfo.Count, cardInfo.CopiesRequired);
			}
			else
			{
				return new KeyValuePair<int, int>(0, GetCopiesRequired(unitDef, 1));
			}
		}

		public static int GetCopiesRequired (UnitDefinition unitDef, int level)
		{
			return Data().Utils.GetLevelUpCount(level, unitDef.Rarity);
		}

		public static int GetStars (UnitDefinition unitDef, int level)
		{
			return Data().Utils.GetStarsFromLevel(level, unitDef.Rarity);
		}

		private static IData Data ()
		{
			return Root.Instance.Session.Data;
		}
	}
}
