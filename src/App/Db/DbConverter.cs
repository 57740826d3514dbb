/*
 * Turns the deserialized JsonDb into the runtime Data object. Convert fills Data one table at a
 * time: some tables are handed across by reference, while others are rebuilt into runtime types
 * such as UnitDefinition, ItemDefinition and Mission, grouped (leagues by arena) or reshaped
 * (stats by rarity). The order of steps matters because ConvertUnits reads Globals from the partly
 * built result, and ConvertUserStats writes health values back into the source JsonDb. Missing
 * optional data falls back to the constants below or, through ParseEnum, to enum defaults.
 */
using System;
using System.Collections.Generic;
using App.Db.AI;
using App.Db.Json;
using Dbg;
using Lib;
namespace App.Db {

	public class DbConverter {

		public const string DefaultAITactic = "ai2";

		/// <summary>
		/// Used by ConvertMissions as the mission length when EnvDb has no entry for the mission
		/// id.
		/// </summary>
		public const int DefaultMissionLength = 25;

		/// <summary>
		/// Environment id given to missions that have no EnvDb entry.
		/// </summary>
		public const string DefaultEnvironment = "Env_03_b";

		/// <summary>
		/// The tokens string is split into two-character pieces by ConvertTokens, so its length
		/// must be even.
		/// </summary>
		public Data Convert (JsonDb excelDb, string tokens)
		{
			Data result = new Data ();

			result.AiDb = excelDb.Ai;

			// Globals must be assigned before ConvertUnits runs, since each unit's movement speed
			// is scaled by result.Globals.MinionBaseMovemementSpeed.
			result.Globals = this.ConvertGlobals (excelDb);
			result.Units = this.ConvertUnits (excelDb, result, excelDb.TimingDb);
			result.Items = this.ConvertItems (excelDb, result);
			// Besides returning the list, this overwrites each level's Health inside
			// excelDb.UserProgression.
			result.UserLevels = this.ConvertUserStats (excelDb);
			// Each mission's enemy team is read from excelDb.Ai, the same object stored as
			// result.AiDb above.
			result.Missions = this.ConvertMissions (excelDb, result, excelDb.Env);
			result.Spells = this.ConvertSpells (excelDb.Spells);
			result.CumulativeCosts = excelDb.CumulativeCosts;
			result.UnitStats = this.ConvertStatsProgression (excelDb.UnitStatsProgression);
			result.StartingGear = excelDb.StartingGear;
			result.Factions = excelDb.Factions;
			result.Perks = excelDb.Perks;
			result.StoreItems = this.ConvertStoreItems (excelDb.StoreItems);
			result.StorePackages = excelDb.StorePackages;
			result.Quests = excelDb.Quests;
			result.Leagues = this.ConvertLeagues (excelDb.Leagues);
			result.PvpMissionRewards = excelDb.PvpMissionRewards;
			result.Tokens = this.ConvertTokens (tokens);
			result.OverrideTestTeams = this.ConvertOverrideTeams (excelDb.OverrideTeams);
			result.TutorialFlow = excelDb.TutorialFlow;
			result.Chests = excelDb.Chests;
			result.EnemySummoners = excelDb.EnemySummoners;
			result.UnitIntros = excelDb.MinionIntros;
			result.SlotChests = excelDb.SlotChests;
			result.InviteTasks = excelDb.InviteTasks;
			result.SummonerGear = excelDb.SummonerGear;
			result.LeagueUnlocks = excelDb.LeagueUnlocks;
			result.MapProgress = excelDb.MapProgress;
			result.MapLeagueRewards = excelDb.MapLeagueRewards;
			result.TimePhases = excelDb.TimePhases;
			result.SpeedTextLabels = excelDb.SpeedTextLabels;
			return result;
		}

		/// <summary>
		/// Spreads the twenty flat lists into one Progression per rarity, under the keys Common,
		/// Rare, Epic and Legendary. The lists are assigned, not copied, so they stay shared with
		/// the StatsProgression source.
		/// </summary>
		public UnitStatsProgression ConvertStatsProgression (StatsProgression progression)
		{
			UnitStatsProgression usp = new UnitStatsProgression ();

			usp.Progressions = new Dictionary<string, UnitStatsProgression.Progression> ();
			usp.Progressions ["Common"] = new UnitStatsProgression.Progression {
				SC = progression.CommonSC,
				Copies = progression.CommonCopies,
				Damage = progression.CommonDamage,
				HP = progression.CommonHP,
				XP = progression.CommonXP
			};

			usp.Progressions ["Rare"] = new UnitStatsProgression.Progression {
				SC = progression.RareSC,
				Copies = progression.RareCopies,
				Damage = progression.RareDamage,
				HP = progression.RareHP,
				XP = progression.RareXP
			};

			usp.Progressions ["Epic"] = new UnitStatsProgression.Progression {
				SC = progression.EpicSC,
				Copies = progression.EpicCopies,
				Damage = progression.EpicDamage,
				HP = progression.EpicHP,
				XP = progression.EpicXP
			};

			usp.Progressions ["Legendary"] = new UnitStatsProgression.Progression {
				SC = progression.LegendarySC,
				Copies = progression.LegendaryCopies,
				Damage = progression.LegendaryDamage,
				HP = progression.LegendaryHP,
				XP = progression.LegendaryXP
			};

			return usp;
		}

		/// <summary>
		/// Returns the same dictionary it is given.
		/// </summary>
		public DbDictionary<string, List<StoreItem>> ConvertStoreItems (DbDictionary<string, List<StoreItem>> itemLists)
		{
			return itemLists;
		}

		/// <summary>
		/// Builds one OverrideTestTeam per key by passing each unit's minion, level, party flag and
		/// a three-element perk array to AddUnit. A null input yields an empty dictionary rather
		/// than null.
		/// </summary>
		public DbDictionary<string, OverrideTestTeam> ConvertOverrideTeams (DbDictionary<string, List<OverrideTeamUnit>> teams)
		{
			DbDictionary<string, OverrideTestTeam> result = new DbDictionary<string, OverrideTestTeam> ();

			if (teams != null) {
				foreach (KeyValuePair<string, List<OverrideTeamUnit>> kvp in teams) {
					OverrideTestTeam testTeam = new OverrideTestTeam ();

					foreach (OverrideTeamUnit unit in kvp.Value) {
						testTeam.AddUnit (unit.Minion, unit.Level, unit.InParty, new string[] { 
							unit.Perk1,
							unit.Perk2,
							unit.Perk3
						});
					}

					result.Add (kvp.Key, testTeam);
				}
			}
			return result;
		}

		/// <summary>
		/// Example: an eight-character string yields four entries in order, the first holding
		/// characters 0-1 and the last characters 6-7. An empty string gives an empty list, and an
		/// odd length makes the final Substring call throw ArgumentOutOfRangeException.
		/// </summary>
		public LinkedList<string> ConvertTokens (string token)
		{
			LinkedList<string> linkedList = new LinkedList<string> ();
			for (int i = 0; i < token.Length; i += 2) {
				linkedList.AddLast (token.Substring (i, 2));
			}
			return linkedList;
		}

		/// <summary>
		/// Groups leagues by Arena, creating each arena's list on first sight, then orders every
		/// list by ascending Start. Example: leagues in one arena with Start 400, 0 and 200 come
		/// out as 0, 200, 400. List.Sort is not stable, so leagues with equal Start may come out in
		/// either order.
		/// </summary>
		public Dictionary<string, List<LeagueDefinition>> ConvertLeagues (List<LeagueDefinition> leagues)
		{
			Dictionary<string, List<LeagueDefinition>> result = new Dictionary<string, List<LeagueDefinition>> ();
			foreach (LeagueDefinition league in leagues) {
				if (!result.ContainsKey (league.Arena)) {
					result.Add (league.Arena, new List<LeagueDefinition> ());
				}

				result [league.Arena].Add (league);
			}
			
			// Sort leagues in each arena by Start score.
			foreach (KeyValuePair<string, List<LeagueDefinition>> kvp in result) {
				kvp.Value.Sort ((LeagueDefinition x, LeagueDefinition y) => {
					return x.Start.CompareTo (y.Start);
				});
			}
			
			return result;
		}

		/// <summary>
		/// Returns the given dictionary unchanged.
		/// </summary>
		public DbDictionary<string, SpellDefinition> ConvertSpells (DbDictionary<string, SpellDefinition> spells)
		{
			return spells;
		}

		/// <summary>
		/// Health for level i comes from UserHealth[i + 1], so UserHealth needs at least
		/// UserProgression.Count + 1 entries and its entry 0 is never read. Example: with three
		/// levels, Health is taken from UserHealth[1], [2] and [3]. The returned list is the same
		/// one held by excelDb, now modified.
		/// </summary>
		public List<UserLevelDefinition> ConvertUserStats (JsonDb excelDb)
		{
			// Overwrite the health values in the json db with the one in the separate Health array
			for (int i = 0; i < excelDb.UserProgression.Count; ++i) {
				excelDb.UserProgression [i].Health = excelDb.UserHealth [i + 1]; 
			}
			return excelDb.UserProgression;
		}

		/// <summary>
		/// The Globals constructor sorts each raw text entry into numeric or text storage.
		/// </summary>
		public Globals ConvertGlobals (JsonDb excelDb)
		{
			return new Globals (excelDb.Globals);
		}

		/// <summary>
		/// Builds one UnitDefinition per entry of excelDb.Minions, keyed by the attribute Id rather
		/// than the dictionary key. db must already have Globals set. The perk list, attack timing
		/// and attack cooldown are worked out before the definition is filled.
		/// </summary>
		public DbDictionary<string, UnitDefinition> ConvertUnits (JsonDb excelDb, Data db, TimingDb timingDb)
		{
			DbDictionary<string, UnitDefinition> result = new DbDictionary<string, UnitDefinition> ();
			foreach (KeyValuePair<string, UnitAttributes> kvp in excelDb.Minions) {
				// kvp.Value contains the original minion attributes.
				UnitAttributes unitAttribute = kvp.Value;

				// 'perks' is a list of the original minion's perks.
				List<UnitPerk> perks;
				// A missing id leaves perks null, which is handled below. When found, the list is
				// the one stored in excelDb.MinionPerks, so the Cleave insert below changes that
				// stored list too.
				excelDb.MinionPerks.TryGetValue (unitAttribute.Id, out perks);
				if (perks == null) {
					// This unit does not have any perks assigned to it.
					perks = new List<UnitPerk> ();
				}

				// The Cleave perk goes in at index 0, ahead of the unit's listed perks.
				if (unitAttribute.SplashRange > 0) {
					// This unit has the cleave ability, add the cleave perk to its list.
					perks.Insert (0, new UnitPerk {
						Perk = "Cleave",
						Star = 1
					});
				}

				// Determine the attack timing.

				float attackTiming;
				// Example: AttackSpeed 2.0 with no timing entry gives a timing of 0.6, and
				// AttackCooldown below becomes 2.0 - 0.6 = 1.4; a timing entry larger than
				// AttackSpeed clamps the cooldown to 0.
				if (!timingDb.AttackTimings.TryGetValue (unitAttribute.Id, out attackTiming)) {
					// No attack timing was set for this unit. Default to 30% of its attack speed.
					attackTiming = 0.3f * unitAttribute.AttackSpeed;
				}

				// unitDefinition is the runtime definition built from the original minion.
				UnitDefinition unitDefinition = new UnitDefinition {
					Id = unitAttribute.Id,
					PrototypeId = unitAttribute.Id,
					Name = unitAttribute.Name,
					Description = unitAttribute.Description,
					EnergyCost = unitAttribute.EnergyCost,
					FirstKillDrop = unitAttribute.FirstKillDrop,
					Stars = unitAttribute.Stars,
					Faction = unitAttribute.Faction,
					Cooldown = unitAttribute.Cooldown,
					AttackCoef = unitAttribute.Damage,
					HealthCoef = unitAttribute.Health,
					MovementSpeed = unitAttribute.MovementSpeed * db.Globals.MinionBaseMovemementSpeed,
					AttackSpeedCoef = unitAttribute.AttackSpeed,
					AttackSpeed = attackTiming,
					AttackCooldown = Math.Max (0f, unitAttribute.AttackSpeed - attackTiming),
					Range = unitAttribute.Range,
					Ranged = unitAttribute.IsRanged,
					ProjectileSpeed = unitAttribute.ProjectileSpeed,
					Splash = unitAttribute.SplashRange > 0,
					SplashRange = unitAttribute.SplashRange,
					StunDuration = 1.5f,
					XPModifier = unitAttribute.XPModifier,
					Perks = perks ?? new List<UnitPerk> (),
					UnitSize = unitAttribute.Size,
					UnitType = unitAttribute.Type,
					Rarity = unitAttribute.Rarity,
					PowerScore = unitAttribute.PowerScore,
					InTheGame = unitAttribute.InTheGame,
					InGacha = unitAttribute.InGacha,
					InGatchaAfter = unitAttribute.InGatchaAfter,
					BuilderRange = unitAttribute.BuilderRange,
					EnergyLevelIncrease = unitAttribute.EnergyLevelIncrease,
					Speciality = unitAttribute.Speciality
				};

				result [unitAttribute.Id] = unitDefinition;
			}
			return result;
		}
		/// <summary>
		/// Returns defaultValue for null or empty text and for any text that Enum.Parse rejects
		/// with ArgumentException, such as a name that is not a member; the match is
		/// case-sensitive. Numeric text such as "2" parses to that underlying value even when no
		/// member has it.
		/// </summary>
		public static T ParseEnum<T> (string value, T defaultValue)
		{
			if (string.IsNullOrEmpty (value)) {
				return defaultValue;
			}
			try {
				return (T)Enum.Parse (typeof(T), value);
			} catch (ArgumentException) {
				return defaultValue;
			}
		}
		/// <summary>
		/// Builds one ItemDefinition per Material, keyed by the dictionary key, unlike units and
		/// missions, which use the record's Id. A null Name becomes an empty string, and the Type,
		/// Useable and UseType texts go through ParseEnum with the defaults None, No and None.
		/// </summary>
		public DbDictionary<string, ItemDefinition> ConvertItems (JsonDb excelDb, Data db)
		{
			DbDictionary<string, ItemDefinition> result = new DbDictionary<string, ItemDefinition> ();
			foreach (KeyValuePair<string, Material> kvp in excelDb.Items) {
				Material material = kvp.Value;
				ItemDefinition item = new ItemDefinition {
					Id = material.Id,
					Name = ((material.Name == null) ? string.Empty : material.Name),
					Description = material.Description,
					IconName = material.IconName,
					ItemType = DbConverter.ParseEnum<LootTypes> (material.Type, LootTypes.None),
					Rarity = material.Rarity,
					Level = material.Level,
					Probability = material.Probability,
					CraftingCost = material.CraftingCosts,
					Useable = DbConverter.ParseEnum<UseableItemClasses> (material.Useable, UseableItemClasses.No),
					UseType = DbConverter.ParseEnum<UseableItemTypes> (material.UseType, UseableItemTypes.None),
					UseValue = material.Value
				};
				result [kvp.Key] = item;
			}
			return result;
		}

		/// <summary>
		/// Builds one Mission per JSON mission, keyed by mission Id. Environment and length come
		/// from envDb when it holds the mission id, otherwise from DefaultEnvironment and
		/// DefaultMissionLength; the type text falls back to MissionTypes.Normal. Stamina is
		/// wrapped in a new Cost, replacing the one the Mission constructor made.
		/// </summary>
		public DbDictionary<string, Mission> ConvertMissions (JsonDb excelDb, Data db, EnvDb envDb)
		{
			DbDictionary<string, Mission> result = new DbDictionary<string, Mission> ();
			foreach (KeyValuePair<string, Json.Mission> kvp in excelDb.Missions) {
				Json.Mission mission = kvp.Value;
				EnvDefinition envDef;
				// TryGetValue leaves envDef null on a miss, which the initializer below checks.
				envDb.MissionEnvironments.TryGetValue (mission.Id, out envDef);

				Mission converted = new Mission {
					Id = mission.Id,
					Name = mission.Name,
					EpisodeId = mission.Episode,
					EnvironmentId = ((envDef != null) ? envDef.Environment : DefaultEnvironment),
					Cost = new Cost { Stamina = mission.Stamina },
					Length = ((envDef != null) ? envDef.Length : DefaultMissionLength),
					EnemyLevel = mission.Level,
					EnemyTeam = this.GetEnemyTeamFromAI (mission.Id, excelDb),
					PreviousMissionId = mission.UnlocksThrough,
					Order = mission.Order,
					EnrageTimer = mission.EnrageTimer,
					SpecialCardReward = mission.SpecialCardReward,
					MissionType = DbConverter.ParseEnum<MissionTypes> (mission.Type, MissionTypes.Normal)
				};
				result [mission.Id] = converted;
			}
			return result;
		}

		/// <summary>
		/// Returns the EnemyDefinition object held in the scripted AI data for this mission id, so
		/// the mission shares that object rather than getting a copy.
		/// </summary>
		public EnemyDefinition GetEnemyTeamFromAI (string missionId, JsonDb excelDb)
		{
			return excelDb.Ai.Missions [missionId].EnemyTeam;
		}

		/// <summary>
		/// Builds an enemy team from the mission tables rather than the AI data: name, skin and
		/// boss flag come from the mission's EnemySummoner entry, and units from
		/// excelDb.MissionMinions. A mission with no MissionMinions entry gets an empty unit list.
		/// </summary>
		public EnemyDefinition GetEnemyTeam (string missionId, JsonDb excelDb)
		{
			EnemyDefinition enemyDefinition = new EnemyDefinition ();
			Json.Mission mission = excelDb.Missions [missionId];
			var enemySummoner = excelDb.EnemySummoners [mission.EnemySummoner];
			enemyDefinition.AIPattern = mission.AIPattern;
			enemyDefinition.Health = mission.EnemyHealth;
			enemyDefinition.Name = mission.EnemySummoner;
			enemyDefinition.SkinId = mission.EnemySummoner;
			enemyDefinition.Boss = enemySummoner.Boss;
			enemyDefinition.SpawnPressure = mission.SpawnPressure;
			enemyDefinition.Units = new List<EnemyDefinition.EnemyUnit> ();
			if (excelDb.MissionMinions.ContainsKey (missionId)) {
				foreach (MinionSpawn spawn in excelDb.MissionMinions[missionId]) {
					EnemyDefinition.EnemyUnit enemyUnit = null;
					try {
						// Level is at least 1, so a LevelBonus of 0 or -2 gives 1 while 4 gives 4;
						// a damage or health modifier of 0 or below is replaced by 1.
						enemyUnit = new EnemyDefinition.EnemyUnit {
							UnitId = spawn.Minion,
							Level = Math.Max (spawn.LevelBonus, 1),
							UnitClass = (spawn.ShowHealthbar ? EnemyDefinition.EnemyUnit.UnitClasses.Boss : EnemyDefinition.EnemyUnit.UnitClasses.Regular),
							ExtraPerks = new List<string> (),
							DamageModifier = (spawn.DamageModifier > 0f ? spawn.DamageModifier : 1f),
							HealthModifier = (spawn.HealthModifier > 0f ? spawn.HealthModifier : 1f)
						};
					} catch (KeyNotFoundException ex) {
						Log.Error (string.Format ("Enemy minion id \"{0}\" listed in mission \"{1}\" does not exist in the database. Is it disabled?", spawn.Minion, missionId));
						throw;
					}
					// Only non-empty perk texts are added, keeping their Perk1, Perk2, Perk3
					// order.
					if (!string.IsNullOrEmpty (spawn.Perk1)) {
						enemyUnit.ExtraPerks.Add (spawn.Perk1);
					}
					if (!string.IsNullOrEmpty (spawn.Perk2)) {
						enemyUnit.ExtraPerks.Add (spawn.Perk2);
					}
					if (!string.IsNullOrEmpty (spawn.Perk3)) {
						enemyUnit.ExtraPerks.Add (spawn.Perk3);
					}
					enemyDefinition.Units.Add (enemyUnit);
				}
			}
			return enemyDefinition;
		}
	}
}
