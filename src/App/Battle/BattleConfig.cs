/*
 * Builds the complete setup for one battle: both sides' summoner stats and unit teams, the level
 * data, global combat parameters, and the storm timer and power. After construction one of the
 * three Init methods is called; each refreshes GlobalParams first, because summoner stats copy
 * energy values from it, then fills Player, Enemy, Level and BattleId. Each Init ends with
 * EvaluateExperiments, which may replace the enemy. Units from cards, public profiles and mission
 * enemies all pass through CreateUnitFromDefinition, which scales stats by level, merges and trims
 * perks, then applies perk effects.
 */
using System;
using System.Collections.Generic;
using App.Db;
using App.Db.AI;
using App.Usr.Data;
using System.Linq;
using App.Battle.Components;
using System.Text.RegularExpressions;
using App.Usr;

namespace App.Battle {
	public class BattleConfig {
		public const int MaxTeamHelpSize = 3;
		public PlayerConfig Player;
		public PlayerConfig Enemy;
		public LevelConfig Level;
		public GlobalBattleParams GlobalParams;
		public float SlowFactor;
		public float HasteFactor;
		public float BerserkFactor;
		/// <summary>
		/// PvE multiplies the mission's enrage timer by 1000 before storing it here, while both PvP
		/// paths copy GlobalParams.PvpEnrageTimer unchanged.
		/// </summary>
		public int StormCountdown;
		public int StormPower;
		public string BattleId;
		public string Arena;
		/// <summary>
		/// Null when built with the IData-only constructor, so ConfigurePlayer and InitPvpBattle
		/// need the IUser constructor; EvaluateExperiments does nothing without a user.
		/// </summary>
		readonly IUser user;
		readonly IData data;
		
		public BattleConfig(IData data)  {
			this.data = data;
			Level = new LevelConfig();
			// data must be assigned before this call because CreateGlobalParams reads
			// data.Globals.
			GlobalParams = CreateGlobalParams();
		}
		
		public BattleConfig(IUser user) {
			this.user = user;
			data = user.Data;
			Level = new LevelConfig();
			GlobalParams = CreateGlobalParams();
		}
		
		public void InitAutoBattle(string arena, UserInfo player1, UserInfo player2, Mission missionTemplate) {
			// Arena must be set before ConfigureEnemy, which looks up league data for it.
			Arena = arena;
			GlobalParams = CreateGlobalParams();
			// Both sides come from stored profiles via ConfigureEnemy, so this path needs no user.
			Player = ConfigureEnemy(player1);
			Enemy = ConfigureEnemy(player2);
			Level = CreatePvpLevelConfig(missionTemplate);
			// Joins both keys with a pipe, e.g. keys "a" and "b" give "a|b".
			BattleId = player1.Key + "|" + player2.Key;
			StormCountdown = GlobalParams.PvpEnrageTimer;
			// Uses the integer average of the two levels, e.g. levels 7 and 10 give (17)/2 = 8,
			// scaled with coefficient 0.25 at Common rarity.
			StormPower = data.Utils.ScaleSkillAttack((player1.LastKnownLevel +
				player2.LastKnownLevel)/2, 0.25f, "Common");
			EvaluateExperiments();
		}

		public void InitPvpBattle(string arena, List<CardInfo> team, UserInfo enemy, Mission missionTemplate) {
			Arena = arena;
			GlobalParams = CreateGlobalParams();
			Player = ConfigurePlayer();
			// Empty (null) card slots are dropped, so the team may be shorter than the slot list.
			Player.Team = team.Where(x => x != null).Select(x => CreateUnit(x)).ToList();
			Enemy = ConfigureEnemy(enemy);
			Level = CreatePvpLevelConfig(missionTemplate);
			BattleId = enemy.Key;
			StormCountdown = GlobalParams.PvpEnrageTimer;
			// Same averaging as the auto battle, but the local side uses the user's current level
			// instead of a stored one.
			StormPower = data.Utils.ScaleSkillAttack((user.Level + enemy.LastKnownLevel)/2, 
				0.25f, "Common");
			EvaluateExperiments();
		}

		public void InitPveBattle(List<CardInfo> team, Mission mission) {
			GlobalParams = CreateGlobalParams();
			// Level is built before the teams because UpdateIntros reads Level.MissionId.
			Level = CreatePveLevelConfig(mission);
			Player = ConfigurePlayer();
			Player.Team = team.Where(x => x != null).Select(x => CreateUnit(x)).ToList();
			Player.Team.ForEach(x => UpdateIntros(data, x));
			Enemy = new PlayerConfig {
				Stats = new CharacterStats {
					Name = mission.EnemyTeam.SkinId, 
					Id = mission.EnemyTeam.SkinId,
					Health = mission.EnemyTeam.Health,
					EnergyRechargeSpeed = GlobalParams.EnergyRechargeSpeedMs,
					MaxEnergy = (int)GlobalParams.EnergyMax,
					InitialEnergy = (int)GlobalParams.InitialEnergyAmount,
					ChargeMode = ChargeModes.Mixed
				}
			};
			ScriptedAIPattern ai = data.AiDb.Definitions[mission.EnemyTeam.AIPattern];
			Enemy.AISetup = ai;
			// Every enemy unit is scaled by the team's spawn pressure; see CreateEnemyUnit for how
			// a near-zero value is handled.
			Enemy.Team = mission.EnemyTeam.Units.Select(x => CreateEnemyUnit(data, x, mission.EnemyTeam.SpawnPressure)).ToList();
			Enemy.Team.ForEach(x => UpdateIntros(data, x));
			BattleId = mission.Id;
			StormCountdown = mission.EnrageTimer*1000;
			// Scales from the enemy team level alone with coefficient 0.1, unlike the PvP paths,
			// which use an average level and 0.25.
			StormPower = data.Utils.ScaleSkillAttack(mission.EnemyTeam.Level, 0.1f, "Common");
			// May overwrite the Enemy built above when the experiment passes.
			EvaluateExperiments();
		}
		
		/// <summary>
		/// Energy values are cast from GlobalParams to int, so fractions are truncated;
		/// GlobalParams must already be current.
		/// </summary>
		PlayerConfig CreatePlayerConfig(string name, string id, int health) {
			return new PlayerConfig {
				Stats = new CharacterStats{
					Name = name,
					Id = id,
					Health = health,
					EnergyRechargeSpeed = GlobalParams.EnergyRechargeSpeedMs,
					MaxEnergy = (int)GlobalParams.EnergyMax,
					InitialEnergy = (int)GlobalParams.InitialEnergyAmount,
					ChargeMode = ChargeModes.Mixed
				}				
			};
		}

		public PlayerConfig ConfigurePlayer() {
			// UserLevels is indexed by level minus one, so level 1 reads index 0 and the level
			// must be at least 1.
			return CreatePlayerConfig("SummonerMale", user.Customization.BodyId, data.UserLevels[user.Level - 1].Health);
		}

		public PlayerConfig ConfigureEnemy(UserInfo enemyData) {
			PlayerConfig result = CreatePlayerConfig("SummonerMale", enemyData.Customization.BodyId, data.UserLevels[enemyData.LastKnownLevel - 1].Health);
			// This throws if the profile has no league entry for the current Arena, so Arena must
			// be set before the call. A battle with no arena (PvE) keeps tier 0.
			if (Arena != null) {
				var league = data.Utils.GetLeague(Arena, enemyData.LeagueIndexes[Arena]);
				// Tier is the number of the arena's leagues that start below the enemy's league,
				// e.g. league starts 0, 100 and 200 with the enemy in the 200 league give tier 2.
				result.Stats.PvpTier = data.Leagues[Arena].Count(x => x.Start < league.Start);
			}
			result.Team = enemyData.Units.Where(x => x != null).Select(x => CreateEnemyPvpUnit(x)).ToList();
			return result;
		}

		/// <summary>
		/// Only the PvE config carries Difficulty and SpawnPressure; the PvP config leaves them at
		/// defaults.
		/// </summary>
		public LevelConfig CreatePveLevelConfig(Mission mission) {
            var result = new LevelConfig();
			result.MissionId = mission.Id;
            result.Distance = mission.Length;
            result.EnvironmentId = mission.EnvironmentId;

			result.Difficulty = mission.EnemyTeam.Level;
			result.SpawnPressure = mission.EnemyTeam.SpawnPressure;
			return result;
		}
		
		public LevelConfig CreatePvpLevelConfig(Mission mission) {
			var result = new LevelConfig();
			result.MissionId = mission.Id;
			result.Distance = mission.Length;
			result.EnvironmentId = mission.EnvironmentId;
			return result;
		}
		
		public GlobalBattleParams CreateGlobalParams() {
			var result = new GlobalBattleParams();
			// The outer key is the first type in the global's name and the inner key the second
			// (coefs[Fighter][Ranger] is FighterOnRangerCoef); same-type pairs, pairs involving
			// Wildcard and the whole Wildcard row are 1.
			var coefs = new Dictionary<UnitTypes, Dictionary<UnitTypes, float>> {
				{
					UnitTypes.Fighter, new Dictionary<UnitTypes, float>{
						{UnitTypes.Fighter, 1f},
						{UnitTypes.Wildcard, 1f},
						{UnitTypes.Ranger, data.Globals.FighterOnRangerCoef},
						{UnitTypes.Tank, data.Globals.FighterOnTankCoef}
					}
				}, {
					UnitTypes.Tank, new Dictionary<UnitTypes, float>{
						{UnitTypes.Tank, 1f},
						{UnitTypes.Wildcard, 1f},
						{UnitTypes.Ranger, data.Globals.TankOnRangerCoef},
						{UnitTypes.Fighter, data.Globals.TankOnFighterCoef}
					}
				}, {
					UnitTypes.Ranger, new Dictionary<UnitTypes, float>{
						{UnitTypes.Ranger, 1f},
						{UnitTypes.Wildcard, 1f},
						{UnitTypes.Tank, data.Globals.RangerOnTankCoef},
						{UnitTypes.Fighter, data.Globals.RangerOnFighterCoef}
					}
				}, {
					UnitTypes.Wildcard, new Dictionary<UnitTypes, float>{
						{UnitTypes.Ranger, 1f},
						{UnitTypes.Wildcard, 1f},
						{UnitTypes.Tank, 1f},
						{UnitTypes.Fighter, 1f}
					}
				}
			};			
			result.BerserkFactor = data.Globals.BerserkFactor;
			result.SlowFactor = data.Globals.SlowFactor;
			result.HasteFactor = data.Globals.HasteFactor;
			result.PoisonTickMs = data.Globals.PoisonTickMs;
			result.PoisonHealthPercent = data.Globals.PoisonHealthPercent;
			result.AuraTickMs = data.Globals.AuraTickMs;
			result.KnockbackDurationPerDistance = data.Globals.KnockbackDurationPerDistance;
			result.KnockbackBaseDuration = data.Globals.KnockbackBaseDuration;
			result.KnockbackImmunityPeriod = data.Globals.KnockbackImmunityPeriod;
			result.BaseAISlowdown = data.Globals.BaseAISlowdown;
			result.PvpEnrageTimer = data.Globals.PvpEnrageTimer;
			result.EnergyMax = data.Globals.EnergyMax;
			result.EnergyRechargeSpeedMs = data.Globals.EnergyRechargeSpeedMs;
			result.EnergyKillChargeBonus = data.Globals.EnergyKillChargeBonus;
			result.InitialEnergyAmount = data.Globals.InitialEnergyAmount;
			result.RPSCoefs = coefs;
			return result;
		}
		
		/// <summary>
		/// Profile units get no extra perks, only those unlocked by their level.
		/// </summary>
		UnitStats CreateEnemyPvpUnit(PublicUnit friendUnit) {
			var definition = data.Units[friendUnit.Id];
			var result = CreateUnitFromDefinition(data, definition, new List<string>(), friendUnit.Level);
			result.Level = friendUnit.Level;
			result.ProgressionRatio = CalculateProgressionRatio(friendUnit.Level, definition, data);
			return result;
		}

		public static UnitStats CreateEnemyUnit(IData data, EnemyDefinition.EnemyUnit unit, float powerCoef) {
			// A zero, negative or near-zero coefficient is treated as 1 so an unset spawn pressure
			// cannot wipe out attack and health.
			if(powerCoef <= 0.001f) {
				powerCoef = 1f;
			}
			var definition = data.Units[unit.UnitId];
			var extraPerks = unit.ExtraPerks != null ? unit.ExtraPerks : new List<string>();
			var result = CreateUnitFromDefinition(data, definition, extraPerks, unit.Level);
			// Truncates after both multipliers, e.g. attack 100 with modifier 1.5 and coefficient
			// 1.2 gives 180.
			result.Attack = (int)(result.Attack * unit.DamageModifier * powerCoef);
			result.Health = (int)(result.Health * unit.HealthModifier * powerCoef);
			result.Level = unit.Level;
			result.ProgressionRatio = CalculateProgressionRatio(unit.Level, definition, data);
			// Units of any class other than Regular get a health bar.
			result.HPBar = unit.UnitClass != EnemyDefinition.EnemyUnit.UnitClasses.Regular;
			return result;
		}
		
		public UnitStats CreateUnit(CardInfo card) {
			var extraPerks = new List<string>(card.EquippedPerks);
			var result = CreateUnitFromDefinition(data, card.Definition, extraPerks, card.Level);
			result.Stars = data.Utils.GetStarsFromLevel(card.Level, card.Definition.Rarity);
			result.Level = card.Level;
			result.ProgressionRatio = CalculateProgressionRatio(card.Level, card.Definition, data);
			return result;
		}
		
		public static float CalculateProgressionRatio(int level, UnitDefinition definition, IData data) {
			// The level is taken as a fraction of the rarity's max level, and Rare, Epic and
			// Legendary each add 0.1, e.g. level 20 of max 40 at Rare gives 0.5 + 0.1 = 0.6;
			// Common gets no bonus.
			float result = level / (float)data.Globals.GetMaxUnitLevel(definition.Rarity);
			if(definition.Rarity == "Rare") {
				result += 0.1f;
			}
			if(definition.Rarity == "Epic") {
				result += 0.1f;
			}
			if(definition.Rarity == "Legendary") {
				result += 0.1f;
			}
			return result;
		}
		
		/// <summary>
		/// Sets Default only when the current mission has an intro entry for the unit's OriginalId
		/// with type "default"; otherwise IntroType is left as it was.
		/// </summary>
		public void UpdateIntros(IData data, UnitStats unit) {
			List<UnitIntro> intros;
			if(data.UnitIntros.TryGetValue(Level.MissionId, out intros)) {
				UnitIntro intro = intros.Find(x => x.MinionId == unit.OriginalId);
				if(intro != null && !string.IsNullOrEmpty(intro.IntroType) && intro.IntroType == "default") {
					unit.IntroType = IntroTypes.Default;
				}
			}
		}
		
		public static UnitStats CreateUnitFromDefinition(IData data, UnitDefinition definition, List<string> extraPerks, int level) {
			var unit = new UnitStats();
			// Enum.Parse throws if the definition's type string matches no UnitTypes member.
			unit.UnitType = (UnitTypes)Enum.Parse(typeof(UnitTypes), definition.UnitType);
			unit.Name = definition.Name;
			unit.Id = definition.PrototypeId;
			unit.OriginalId = definition.Id;
			unit.Range = definition.Range;
			// Speeds are divided by 1000 and the timing fields below multiplied by 1000,
			// converting the definition's values into per-millisecond and millisecond units.
			unit.Speed = definition.MovementSpeed/1000f;
			unit.Attack = data.Utils.ScaleAttack(definition, level);
			unit.Health = data.Utils.ScaleHealth(definition, level);
			unit.AttackCooldown = (int)(definition.AttackCooldown* 1000);
			unit.AttackTiming = (int)(definition.AttackSpeed * 1000);
			unit.StunDuration = (int)(definition.StunDuration * 1000);
			unit.SummonCooldown = (int)(definition.Cooldown * 1000);
			unit.Ranged = definition.Ranged;
			unit.ProjectileSpeed = definition.ProjectileSpeed/1000f;
			unit.Splash = definition.Splash;
			unit.SplashRange = definition.SplashRange;
			unit.Stars = data.Utils.GetStarsFromLevel(level, definition.Rarity);
			unit.AICooldown = (int)(definition.PowerScore * 1000);
			unit.TimeCoefAttack = 1f;
			unit.TimeCoefMovement = 1f;
			unit.Cost = data.Utils.ScaleCost(definition, level, extraPerks);
			// Only the ids "Mine1" and "Barrel1" are untargetable.
			unit.Targettable = !IsShrouded(definition.PrototypeId);
			unit.EffectOnly = IsEffectOnly(definition.PrototypeId, data);
			unit.EffectStats = GetSpellCardEffect(definition, data, level);
			// Perks unlocked by level are merged with the extra perks, then any perk replaced by
			// another in the list is removed.
			unit.Perks = TrimPerks(data, data.Utils.GetUnlockedPerkIds(definition, level).Concat(extraPerks).ToList());
			unit.BuilderRange = definition.BuilderRange;
			unit.TraitMask = TraitDecoder.GetTraitForFaction(definition.Faction) | TraitDecoder.GetTraitForSize(definition.UnitSize);
			// Perk effects run last because they modify SummonCooldown and the time coefficients
			// set above.
			return UpdateStatsFromPerks(unit);
		}
		
		static bool IsEffectOnly(string id, IData data) {
			return data.Spells.ContainsKey(id);
		}
		
		static EffectStats GetSpellCardEffect(UnitDefinition definition, IData data, int unitLevel) {
			if(IsEffectOnly(definition.Id, data)) {
				// The spell id is the definition's first perk, so an effect-only definition needs
				// at least one perk.
				var spell = definition.Perks[0].Perk;
				return CreateSkill(unitLevel, spell, data, definition.Rarity);
			}
			return null;
		}
		
		static List<string> TrimPerks(IData data, List<string> perks) {
			// Each perk id is looked up in data.Perks, and every id named as replaced by another
			// perk in the list is collected, e.g. if B replaces A and both are present, A is
			// removed.
			var unwanted = perks.Select(x => data.Perks[x]).Where(x => !string.IsNullOrEmpty(x.ReplacesPerk)).Select(x => x.ReplacesPerk).ToList();
			// Edits the passed list in place and returns that same list.
			perks.RemoveAll(unwanted.Contains);
			return perks;
		}
		
		static bool IsShrouded(string unitId) {
			return unitId == "Mine1" || unitId == "Barrel1";
		}

		/// <summary>
		/// Tempest and Quick bonuses add up per occurrence (two Tempest give 1.4), while each
		/// Prepared compounds, e.g. 4000 ms becomes 3000 then 2250; for the aura perks the last one
		/// in the list wins.
		/// </summary>
		static UnitStats UpdateStatsFromPerks(UnitStats stats) {
			float hasteBonus = 1f;
			float quickBonus = 1f;
			foreach(var perk in stats.Perks) {
				switch(perk) {
				case "Tempest":
					hasteBonus += 0.2f;
					break;
				case "Quick":
					quickBonus += 0.3f;
					break;
				case "Prepared":
					stats.SummonCooldown = (int)(stats.SummonCooldown * 0.75f);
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
				case "Shieldwall1": case "Shieldwall2":
					stats.ProjectileBlocker = true;
					break;
				case "Moving_Front":
					stats.CanLeaveBattlefield = true;
					break;
				case "Molerider1": case "Molerider2":
					stats.CanLeaveBattlefield = true;
					break;
				}
			}
			stats.TimeCoefAttack *= hasteBonus;
			stats.TimeCoefMovement *= quickBonus;
			return stats;
		}
		
		UnitStats AddTestUnit(string unitId, int level = 1, List<string> extraPerks = null, bool hax = true) {
			var definition = data.Units[unitId];
			var additionalPerks = extraPerks ?? new List<string>();
			var stats = CreateUnitFromDefinition(data, definition, additionalPerks, level);
			// With hax on, cost and summon cooldown drop to 1 so the unit can be deployed almost
			// freely.
			if(hax) {
				stats.Cost = 1;
				stats.SummonCooldown = 1;
			}
			return stats;
		}
		
		int CalculateCharacterHealth(int level) {
			// Same level-minus-one lookup as ConfigurePlayer.
			return data.UserLevels[level - 1].Health;
		}
				
		static EffectStats CreateSkill(int level, string skillId, IData data, string rarity, int count = -1) {
			EffectStats skillCard; 
			// The skill type is the first run of letters in the id; if the id is only letters, "1"
			// is appended, e.g. "Healing" becomes "Healing1" while "Healing2" keeps its id with
			// type "Healing".
			string skillType = new Regex("[a-zA-Z]+").Match(skillId).Value;
			if(skillType == skillId) {
				skillId = skillType + "1"; // 1st version of spell
			}
			SpellDefinition spell;
			// Returns null when no spell exists under the resolved id.
			if(data.Spells.TryGetValue(skillId, out spell)) {
				skillCard = new EffectStats();
				skillCard.Id = skillId;
				skillCard.Name = spell.Name;
				skillCard.Type = skillType;
				skillCard.Friendly = IsSpellFriendly(skillType);
				skillCard.VisualLevel = data.Utils.GetStarsFromLevel(level, rarity);
				skillCard.Cost = 0;
				skillCard.Power = data.Utils.ScaleSkillAttack(level, spell.Value, rarity);
				// Every skill built here gets a fixed 2000 ms charge-up and zero cost.
				skillCard.ChargeUpTime = 2000;
				skillCard.Duration = (int)(spell.Time * 1000f);
				skillCard.Count = count;
				skillCard.Cooldown = (int)(spell.Cooldown * 1000f);
				skillCard.Range = spell.Area;
				skillCard.Positional = skillId == "Hurricane1";
				return skillCard;
			}
			return null;
		}
		
		static bool IsSpellFriendly(string type) {
			// Only the Healing and Battlerage types count as friendly.
			return type == "Healing" || type == "Battlerage";
		}
		
		List<UnitStats> CheckTeamOverrides(List<UnitStats> team, string missionId) {
			try {
				// When the override team has units, the passed list is cleared and refilled in
				// place; an exception is logged and the list is returned as it stands, which after
				// the clear may be partly filled.
				var testTeam = OverrideTestTeam.CreateTestTeam(missionId);
				if(testTeam.Team.Any()) {
					team.Clear();
					foreach(var unit in testTeam.Team) {
						team.Add(AddTestUnit(unit.Id, unit.Level, unit.ExtraPerks, false));
					}
				}				
			} catch(Exception e) {
				var message = "An error when setting up cheat team: " + e.Message;
				UnityEngine.Debug.LogError(message);
			}
			return team;
		}

		void EvaluateExperiments() {
			if(user != null) {
				// Only runs with a user; when the experiment passes, the enemy becomes a generated
				// PvE team for Level.MissionId, so Level must already be set.
				if(Root.instance.Experimentation.Passes("campaign_like_pvp")) {
					var unitInfo = EnemyTeamGenerator.GeneratePve(Level.MissionId, data);
					Enemy = ConfigureEnemy(unitInfo);
					Enemy.Team = unitInfo.Units.Select(x => CreateEnemyPvpUnit(x)).ToList();
				}
			}
		}
	}
}
