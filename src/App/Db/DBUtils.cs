/*
 * Derives game numbers from the loaded Data tables: unit stats by level and rarity, star tiers,
 * perk effects, store and stamina costs, team power and requirement checks. Most level-based
 * lookups index per-rarity progression arrays at level minus one. The attack, health and cost
 * methods first collect the perks unlocked by the stars GetStarsFromLevel gives, then add any
 * extra perks passed in.
 */
namespace App.Db
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Usr;
	using Usr.Data;

	public class DBUtils
	{
		/// <summary>
		/// The 62 characters GetId draws from.
		/// </summary>
		private const string alphabet = "abcdefghijklmnopqrstuvwxyz0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		private readonly Data data;
		
		public DBUtils( Data data)
		{
			this.data = data;
		}

		#region Unit
		/// <summary>
		/// Temporary until we have plan for balance how unit's power can scale.
		/// </summary>
		public static float HealthModifier = 1.0f;

		public static string GetId()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			// With a constant seed the Random yields the same sequence each time, so every call
			// returns the same 32-character string.
			Random random = new Random(1000000); // Get the exact same id. Should not matter
			for (int i = 0; i < 32; i++)
			{
				builder.Append(alphabet[random.Next(alphabet.Length)]);
			}
			return builder.ToString();
		}
		
		/// <summary>
		/// The cost to sell a unit.
		/// </summary>
		public int UnitSellCost(UnitDefinition unit, int level, int xp)
		{
			return 100;
		}
		
		/// <summary>
		/// How much extra SC it costs to upgrade card from current level.
		/// </summary>
		public int GetLevelUpPrice(int level, string rarity)
		{
			// Level must be at least 1: level 1 reads index 0 of the rarity's SC table, and a
			// level past the table's end throws.
			return data.UnitStats.Progressions[rarity].SC[level - 1];
		}
		
		/// <summary>
		/// How many copies is needed to upgrade card from current level.
		/// </summary>
		public int GetLevelUpCount(int level, string rarity)
		{
			// Same level-minus-one indexing as GetLevelUpPrice, over the Copies table.
			return data.UnitStats.Progressions[rarity].Copies[level - 1];
		}

		/// <summary>
		/// How much user XP upgrading a card from the given level grants.
		/// </summary>
		public int GetLevelUpXpGain(int level, string rarity)
		{
			return data.UnitStats.Progressions[rarity].XP[level - 1];
		}

		public int GetStarsFromLevel(int level, string rarity)
		{
			int maxLevel = data.Globals.GetMaxUnitLevel(rarity);
			// Splits the max level into five equal bands: with max 20, levelsPerStar is 4, so
			// levels 1 to 4 give star 1, level 5 gives star 2 and level 20 gives star 5. A max
			// level under 5 makes this 0, and the division below throws.
			int levelsPerStar = maxLevel / 5;
			return (level - 1) / levelsPerStar + 1;
		}

		public int GetLevelFromStars(int star, string rarity)
		{
			int maxLevel = data.Globals.GetMaxUnitLevel(rarity);
			int levelsPerStar = maxLevel / 5;
			// Inverse of GetStarsFromLevel, giving the first level of a star: with max 20, star 3
			// gives 4 * 2 + 1 = 9.
			return levelsPerStar * (star - 1) + 1;
		}
		
		/// <summary>
		/// Damage that power will inflict when active.
		/// </summary>
		public int ScaleSkillAttack(UnitDefinition unit, int level)
		{
			return ScaleSkillAttack( level, data.Spells[ unit.Speciality].Value, unit.Rarity);
		}
		
		public int ScaleSkillAttack( int level, float powerCoef, string rarity)
		{
			// Level is capped at the rarity's max before indexing, so a higher level reuses the
			// last damage entry; the scaled value is truncated to int.
			return (int)(data.UnitStats.Progressions[ rarity].Damage[ Math.Min( level, data.Globals.GetMaxUnitLevel( rarity)) - 1] * powerCoef);
		}

		public int ScaleCost( UnitDefinition unit, int level, List<string> perks = null)
		{
			var cost = unit.EnergyCost;
			
			var perkIds = GetUnlockedPerkIds( unit, level);
			if ( perks != null)
				perkIds = perkIds.Concat( perks).ToList();
			// One match is enough: the cost drops by 10% and truncates, so 7 becomes 6, and a
			// second copy of the perk changes nothing.
			if ( perkIds.Any( x => x == "Good_for_the_environment"))
				cost = (int)( cost * 0.9f);
			return cost;
		}
		
		/// <summary>
		/// Normal attack of unit.
		/// </summary>
		public int ScaleAttack(UnitDefinition unit, int level, List<string> perks = null)
		{
			float value = data.UnitStats.Progressions[unit.Rarity].Damage[ level - 1] * unit.AttackCoef;

			var perkIds = GetUnlockedPerkIds(unit, level);
			if ( perks != null)
				perkIds = perkIds.Concat( perks).ToList();
			// Each "Brutalo" copy adds 20% of the base: damage 100 with coef 1.5 is 150, then 180
			// with one copy and 210 with two.
			value *= 1 + 0.20f * perkIds.Count( x => x == "Brutalo");
			return (int)value;
		}
		
		public int ScaleHealth( UnitDefinition unit, int level, List<string> perks = null)
		{
			float value = data.UnitStats.Progressions[ unit.Rarity].HP[ level - 1] * unit.HealthCoef;

			var perkIds = GetUnlockedPerkIds(unit, level);
			if ( perks != null)
				perkIds = perkIds.Concat( perks).ToList();
			// Truncated once after perks and again after HealthModifier: HP 95.5 with one
			// "Unnatural_Growth" gives 114.6, cut to 114, and with a modifier of 1.0 it stays 114.
			value = (int)(value * ( 1 + 0.20f * perkIds.Count( x => x == "Unnatural_Growth")));

			return (int)(value * HealthModifier);
		}

		#endregion

		#region Store
		/// <summary>
		/// Total cost of store item.
		/// </summary>
		public Cost GetStoreItemCost(StoreItem storeItem)
		{
			var cost = new Cost();
			// Only positive amounts are copied, so zero or negative fields leave the Cost at 0 and
			// add no item entry.
			if (storeItem.HC > 0)
				cost.Hard = storeItem.HC;
			if (storeItem.SC > 0)
				cost.Soft = storeItem.SC;
			if (storeItem.ItemAmount > 0)
				cost.Items.Add(storeItem.Item, storeItem.ItemAmount);
			return cost;
		}
		#endregion
		
		#region PVP

		public LeagueDefinition GetLeague(string arena, int leagueIndex)
		{
			// Throws if the arena key is absent or the index is outside its league list.
			return data.Leagues[arena][leagueIndex];
		}

		public int GetPvpRefreshCost(IUser user)
		{
			return data.Globals.SCCostForPvpRefresh;
		}
		
		#endregion

		public List<string> GetUnlockedPerkIds(UnitDefinition unit, int level)
		{
			var stars = GetStarsFromLevel( level, unit.Rarity);
			// A perk unlocks once its star is at or below the unit's current stars; duplicates are
			// kept, so the Count checks in ScaleAttack and ScaleHealth see each copy.
			return unit.Perks.Where(x => x.Star <= stars).Select(x => x.Perk).ToList();
		}

		public float GetSpellAreaOfEffect(UnitDefinition unit, int level)
		{
			return data.Spells[unit.Speciality].Area;
		}

		public float GetSpellDuration(UnitDefinition unit, int level)
		{
			return data.Spells[unit.Speciality].Time;
		}

		public float GetSpellCooldown(UnitDefinition unit, int level)
		{
			return data.Spells[unit.Speciality].Cooldown;
		}

		/// <summary>
		/// The text key of the label whose range holds the speed, for the given kind of speed
		/// ("Movement" or "Attack"); empty when no label covers it.
		/// </summary>
		public string GetUnitSpeedText(string speedType, float speed)
		{
			List<SpeedTextLabel> labels;
			if (!data.SpeedTextLabels.TryGetValue(speedType, out labels))
			{
				return string.Empty;
			}
			// The first label whose inclusive Min to Max range holds the speed wins, so with
			// overlapping ranges list order decides.
			SpeedTextLabel label = labels.Find(x => speed >= x.Min && speed <= x.Max);
			return label != null ? label.Text : string.Empty;
		}

		private int CalculateUnitPower(string rarity, int level)
		{
			// Power is damage relative to a level 1 Common, times 10: a level 1 Common scores 10,
			// and a unit dealing 2.5 times that damage scores 25.
			float raw = ScaleSkillAttack(1, 1, "Common");
			float now = ScaleSkillAttack(level, 1, rarity);
			return (int)(now / raw * 10);
		}

		/// <summary>
		/// Calculates a team power using the given cards.
		/// </summary>
		/// <param name="cards">Team cards</param>
		/// <returns>Team power</returns>
		public int CalculateTeamPower(List<CardInfo> cards)
		{
			// Root of the sum of squared unit powers, times the card count: two units at 10 give
			// sqrt(200) * 2, about 28.28, truncated to 28. An empty list gives 0.
			return (int)(Math.Sqrt(cards.Sum(x => Math.Pow(CalculateUnitPower(x.Definition.Rarity, x.Level), 2))) * cards.Count );
		}

		public Cost GetLinearCumulativeCost( IUser user, string type, int baseValue)
		{
			var costs = this.data.CumulativeCosts[ type];
			// The counter comes from the user's first timed effect of this type; with none it is 0
			// and the cost is free.
			var timed = user.TimedEffects.FirstOrDefault( x => x.EffectType == type);
			int counter = timed != null ? timed.Counter : 0;

			// Only the first entry's Coef is used: base 50, Coef 0.5 and counter 3 give 75 hard
			// currency.
			var cumulativeCost = costs[ 0];
			return new Cost()
			{
				Hard = (int)(baseValue * cumulativeCost.Coef * counter)
			};
		}

		public Cost GetDirectCumulativeCost( IUser user, string type)
		{
			var costs = this.data.CumulativeCosts[ type];
			var timed = user.TimedEffects.FirstOrDefault( x => x.EffectType == type);
			// The counter is capped at the last index, so repeats beyond the list keep paying the
			// final entry's price; the list must not be empty.
			int counter = timed != null ? Math.Min( timed.Counter, costs.Count-1) : 0;

			var cumulativeCost = costs[ counter];

			return new Cost()
			{
				Hard = cumulativeCost.DirectHC,
				Soft = cumulativeCost.DirectSC
			};
		}

		public Cost GetStaminaCost( IUser user)
		{
			// The price follows the Stamina cost list only when the "cumulative_stamina"
			// experiment passes; otherwise the fixed recharge cost in Globals is returned.
			if ( Root.instance.Experimentation.Passes( "cumulative_stamina"))
			{
				var cost = GetDirectCumulativeCost( user, "Stamina");
				if ( cost != null)
					return cost;
			}

			return this.data.Globals.StaminaRechargeCost;
		}
		
		public bool FulFillRequirements(Requirement req, IUser user)
		{
			bool level = user.Level >= req.Level;
			bool missions = true;
			// Every listed mission must be in the user's completed set; the loop stops at the
			// first missing one, and an empty list passes.
			for (int i = 0; i < req.Missions.Count; i++)
			{
				if (!user.Progress.CompletedMissions.ContainsKey(req.Missions[i]))
				{
					missions = false;
					break;
				}
			}
			
			return level && missions;
		}
		
		public bool IsQuestCompleted(IUser user, string questKey)
		{
			// A quest is done when each task's progress reaches its required count; a quest with
			// no tasks counts as done, and a missing key throws.
			for (var i = 0; i < user.Data.Quests[questKey].Tasks.Count; i++)
			{
				if (user.GetQuestProgress(questKey).TaskProgress[i] < user.Data.Quests[questKey].Tasks[i].Count)
					return false;
			}
			return true;
		}
	}
}
