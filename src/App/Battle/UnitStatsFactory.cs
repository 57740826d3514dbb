/*
 * Builds battle-ready UnitStats from static unit definitions in IData, for the player's cards,
 * scripted enemies and opposing PvP units. Each public creator funnels through
 * CreateUnitFromDefinition. That method clamps the level to the rarity's maximum, scales attack,
 * health and cost through data.Utils, merges unlocked and extra perks, drops replaced perks, and
 * applies perk-driven modifiers. The callers then layer their own adjustments, such as enemy
 * multipliers, overrides and a progression ratio. Spell cards also get an EffectStats built from
 * their first perk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using App.Battle.Components;
using App.Db;
using App.Usr.Data;
using UnityEngine;

namespace App.Battle
{
	public class UnitStatsFactory : IUnitStatsFactory
	{
		private IData data;

		public UnitStatsFactory(IData data)
		{
			this.data = data;
		}

		public UnitStats CreateEnemyPvpUnit(PublicUnit friendUnit)
		{
			var definition = this.data.Units[friendUnit.Id];
			var unitStats = this.CreateUnitFromDefinition(definition, new List<string>(), friendUnit.Level);
			unitStats.AIWeightModifier = 1f;
			unitStats.ProgressionRatio = CalculateProgressionRatio(unitStats.Level, definition, this.data);
			return unitStats;
		}

		public UnitStats CreateEnemyUnit(EnemyDefinition.EnemyUnit unit, float powerCoef)
		{
			// A zero, negative or near-zero coefficient falls back to 1, so enemy attack and
			// health are not wiped out.
			if (powerCoef <= 0.001f)
			{
				powerCoef = 1f;
			}
			var definition = this.data.Units[unit.UnitId];
			var extraPerks = unit.ExtraPerks ?? new List<string>();
			var unitStats = this.CreateUnitFromDefinition(definition, extraPerks, unit.Level);
			// Truncating cast: attack 33 with DamageModifier 1.1 and powerCoef 1 gives 36.3,
			// stored as 36.
			unitStats.Attack = (int) (((float) unitStats.Attack) * unit.DamageModifier * powerCoef);
			unitStats.Health = (int) (((float) unitStats.Health) * unit.HealthModifier * powerCoef);
			// Zero means no override, and the override replaces the scaled cost as is.
			if (unit.EnergyOverride != 0)
			{
				unitStats.Cost = unit.EnergyOverride;
			}
			if (unit.CooldownOverride != 0)
			{
				// Converted to milliseconds, like definition.Cooldown in CreateUnitFromDefinition.
				unitStats.SummonCooldown = unit.CooldownOverride * 1000;
			}
			if (unit.MovementSpeedOverride > 0.001f)
			{
				unitStats.Speed = unit.MovementSpeedOverride / 1000f;
			}
			unitStats.ProgressionRatio = CalculateProgressionRatio(unitStats.Level, definition, this.data);
			// Every class other than Regular gets a visible HP bar.
			unitStats.HPBar = unit.UnitClass != EnemyDefinition.EnemyUnit.UnitClasses.Regular;
			unitStats.AIWeightModifier = unit.WeightModifier > 0.001f ? unit.WeightModifier : 1f;
			return unitStats;
		}

		public UnitStats CreateUnit(CardInfo x)
		{
			var perks = new List<string>(x.EquippedPerks);
			var unitStats = this.CreateUnitFromDefinition(x.Definition, perks, x.Level);
			unitStats.ProgressionRatio = CalculateProgressionRatio(x.Level, x.Definition, this.data);
			return unitStats;
		}

		public UnitStats CreateUnitFromDefinition(UnitDefinition definition, List<string> extraPerks, int level)
		{
			// Only the upper bound is clamped, and the clamped level drives scaling, stars,
			// unlocked perks and the stored Level.
			level = Math.Min(level, this.data.Globals.GetMaxUnitLevel(definition.Rarity));
			var unitStats = new UnitStats
			{
				Name = definition.Name,
				Id = definition.PrototypeId,
				OriginalId = definition.Id,
				Range = definition.Range,
				Speed = definition.MovementSpeed / 1000f,
				Attack = this.data.Utils.ScaleAttack(definition, level, null),
				Health = this.data.Utils.ScaleHealth(definition, level, null),
				AttackCooldown = (int) (definition.AttackCooldown * 1000f),
				AttackTiming = (int) (definition.AttackSpeed * 1000f),
				AttackTimingEnd = (int) (definition.AttackDuration * 1000f),
				StunDuration = (int) (definition.StunDuration * 1000f),
				SummonCooldown = (int) (definition.Cooldown * 1000f),
				Ranged = definition.Ranged,
				ProjectileSpeed = definition.ProjectileSpeed / 1000f,
				Splash = definition.Splash,
				SplashRange = definition.SplashRange,
				Stars = this.data.Utils.GetStarsFromLevel(level, definition.Rarity),
				AICooldown = (int) (definition.PowerScore * 1000f),
				TimeCoefAttack = 1f,
				TimeCoefMovement = 1f,
				Level = level,
				Count = definition.UsageLimit,
				Cost = this.data.Utils.ScaleCost(definition, level, extraPerks),
				Targettable = this.IsShrouded(definition.PrototypeId) == false,
				EffectOnly = this.IsEffectOnly(definition.PrototypeId, this.data),
				EffectStats = this.GetSpellCardEffect(definition, this.data, level),
				Perks = this.TrimPerks(this.data, this.data.Utils.GetUnlockedPerkIds(definition, level).Concat(extraPerks).ToList()),
				BuilderRange = definition.BuilderRange,
				AIWeightModifier = 1f,
				TraitMask = TraitDecoder.GetTraitForFaction(definition.Faction) | TraitDecoder.GetTraitForSize(definition.UnitSize)
			};
			// Enum.Parse throws if UnitType is not a UnitTypes name.
			unitStats.UnitType = (UnitTypes) Enum.Parse(typeof (UnitTypes), definition.UnitType);
			return this.UpdateStatsFromPerks(unitStats);
		}

		public UnitStats CreateFromDifferentLevel(UnitStats stats, int newLevel)
		{
			// Rebuilds from OriginalId with no extra perks, so only HPBar carries over from the
			// old stats; enemy multipliers, overrides and ProgressionRatio are not reapplied.
			var x = this.CreateUnitFromDefinition(this.data.Units[stats.OriginalId], new List<string>(), newLevel);
			x.HPBar = stats.HPBar;
			return x;
		}

		/// <summary>
		/// The level divided by the rarity's maximum, plus 0.1 for Rare, Epic or Legendary. For
		/// example, level 5 of 10 gives 0.5 for a Common and 0.6 for an Epic. The level is not
		/// clamped here.
		/// </summary>
		public static float CalculateProgressionRatio(int level, UnitDefinition definition, IData data)
		{
			float num = ((float) level) / ((float) data.Globals.GetMaxUnitLevel(definition.Rarity));
			if (definition.Rarity == "Rare")
			{
				num += 0.1f;
			}
			if (definition.Rarity == "Epic")
			{
				num += 0.1f;
			}
			if (definition.Rarity == "Legendary")
			{
				num += 0.1f;
			}
			return num;
		}

		private bool IsEffectOnly(string id, IData data)
		{
			return data.Spells.ContainsKey(id);
		}

		private EffectStats GetSpellCardEffect(UnitDefinition definition, IData data, int unitLevel)
		{
			// Here the check uses definition.Id, while the EffectOnly field checks PrototypeId.
			// Spell cards must have at least one perk.
			if (this.IsEffectOnly(definition.Id, data))
			{
				return this.CreateSkill(unitLevel, definition.Perks[0].Perk, data, definition.Rarity, -1);
			}
			return null;
		}

		private List<string> TrimPerks(IData data, List<string> perks)
		{
			// Every perk that names a ReplacesPerk removes all entries of the named perk. For
			// example, [A, B], where B replaces A, becomes [B].
			var toRemove = perks.Select(x => data.Perks[x]).Where(x => !string.IsNullOrEmpty(x.ReplacesPerk)).Select(x => x.ReplacesPerk).ToList();
			perks.RemoveAll(toRemove.Contains);
			return perks;
		}

		private bool IsShrouded(string unitId)
		{
			// Suicider1 is untargettable only when its definition carries ManualBomb, while Mine1
			// and Barrel1 always are.
			if (unitId == "Suicider1")
			{
				var definition = this.data.Units[unitId];
				if (definition.Perks.Any(x => x.Perk == "ManualBomb"))
				{
					return true;
				}
			}
			return unitId == "Mine1" || unitId == "Barrel1";
		}

		private UnitStats UpdateStatsFromPerks(UnitStats stats)
		{
			// Bonuses add up before being applied, so two Tempest perks give an attack coefficient
			// of 1.4.
			float timeCoefAttack = 1f;
			float timeCoefMovement = 1f;
			foreach (var perk in stats.Perks)
			{
				switch (perk)
				{
					case "Tempest":
						timeCoefAttack += 0.2f;
						break;
					case "Quick":
						timeCoefMovement += 0.3f;
						break;
					case "Prepared":
						// Each Prepared entry compounds, so a 4000 ms cooldown becomes 3000, then
						// 2250.
						stats.SummonCooldown = (int) (((float) stats.SummonCooldown) * 0.75f);
						break;
					case "Healing_Aura":
						stats.Aura = AuraTypes.HealingAura;
						break;
					case "Fire_Aura":
						stats.Aura = AuraTypes.FireAura;
						break;
					case "Boomerang1":
						stats.ProjectilePenetrating = true;
						stats.ProjectileLooping = true;
						break;
					case "Shieldwall1":
					case "Shieldwall2":
						stats.ProjectileBlocker = true;
						break;
					case "Moving_Front":
						stats.CanLeaveBattlefield = true;
						break;
					case "Molerider1":
					case "Molerider2":
					case "ManualBomb":
						stats.CanLeaveBattlefield = true;
						break;
				}
			}
			// This multiplies into the coefficients of 1 set in the initializer.
			stats.TimeCoefAttack *= timeCoefAttack;
			stats.TimeCoefMovement *= timeCoefMovement;
			return stats;
		}

		private EffectStats CreateSkill(int level, string skillId, IData data, string rarity, int count = -1)
		{
			// The type is the first run of letters. A purely alphabetic id such as "Heal" is
			// looked up as "Heal1", while "Fireball2" keeps its id with type "Fireball".
			var match = Regex.Match(skillId, "[a-zA-Z]+");
			var type = match.Value;
			if (type == skillId)
			{
				skillId = type + "1";
			}
			SpellDefinition spellDefinition;
			// An unknown spell id yields null. Cost also indexes data.Units by the spell id.
			if (data.Spells.TryGetValue(skillId, out spellDefinition))
			{
				return new EffectStats
				{
					Id = skillId,
					Name = spellDefinition.Name,
					Type = type,
					Friendly = this.IsSpellFriendly(type),
					VisualLevel = data.Utils.GetStarsFromLevel(level, rarity),
					Cost = data.Utils.ScaleCost(data.Units[skillId], level, null),
					Power = data.Utils.ScaleSkillAttack(level, spellDefinition.Value, rarity),
					ChargeUpTime = 2000,
					Duration = (int) (1000f * data.Utils.ScaleSpellTime(spellDefinition, level)),
					Count = count,
					Cooldown = (int) (1000f * data.Utils.ScaleSpellCooldown(spellDefinition, level)),
					Range = data.Utils.ScaleSpellAoE(spellDefinition, level),
					Positional = skillId == "Hurricane1",
					LogicLevel = (data.Utils.GetStarsFromLevel(level, rarity) + 2) / 2
				};
			}
			return null;
		}

		private bool IsSpellFriendly(string type)
		{
			// Only these three types count as friendly, and every other spell type counts as
			// hostile.
			return type == "Healing" || type == "Battlerage" || type == "Invulnerability";
		}
	}
}
