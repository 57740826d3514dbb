using System;
using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Processors;
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle.AISM {
	/// <summary>
	/// Scores every deployable button on each update, sorts them by score and queues the best
	/// affordable one behind a random delay.
	/// </summary>
	public class WeightedAI: GameProcessor {
		readonly int characterId;
		readonly int enemyId;
		readonly CombatSide side;
		readonly IBattleUiModel battleModel;
		readonly ComponentLookup lookup;
		readonly TargetMemoryProcessor targets;
		readonly BattleLogic logic;
		readonly int[] unitBuffer;
		readonly int aiTier;
		AIUnit[] units;
		int priciestUnit;
		int totalLivingUnits;
		bool gameOver;
		BattleRandom rng;

		readonly FilterCondition filterUnitsOnly;
		readonly FilterCondition filterWoundedOnly;

		int timeElapsed;
		int waitUntilTimeElapsed;

		IBattleUiButtonModel useWhenDone;
		readonly float whirlwindThreshold = 6f;

		public bool Paused { get; set; }

		AIModes mode;

		public WeightedAI(BattleLogic logic, ComponentLookup lookup, BattleConfig config, TargetMemoryProcessor targets, 
				BattleRandom rng, int characterId, int enemyId, AIModes mode): base(lookup, Filter.CreateFilter(lookup.Character)) {
			this.mode = mode;
			// Autoplay starts paused, so nothing is decided until Paused is cleared from outside.
			Paused = mode == AIModes.Autoplay;
			this.characterId = characterId;
			this.enemyId = enemyId;
			this.lookup = lookup;
			this.targets = targets;
			this.logic = logic;
			this.rng = rng;
			side = lookup.Team[characterId];
			this.aiTier = lookup.Character[characterId].PvpTier;
			// Sized to the entity capacity so FilterEntitiesInto can fill it with every living
			// entity without growing it.
			unitBuffer = new int[lookup.Manager.EntityCapacity];
			battleModel = logic.GetBattleModel(characterId);
			lookup.Health.OnRemoved += OnUnitDestroyed;
			lookup.Visual.OnAdded += OnVisualAdded;
			logic.Events.OnLoss += OnGameOver;
			logic.Events.OnVictory += OnGameOver;
			// Must run before any visual or health event counts a unit, because FindUnit walks the
			// units array.
			AnalyzeTeam();

			filterUnitsOnly = new FilterUnitOnly();
			filterWoundedOnly = new FilterAnd(filterUnitsOnly, new FilterConditionWounded());
		}

		protected override void Run(IRunContext context) {
			if (IsGameOver(context)) {
				return;
			}
			Update(context);
		}

		public void Update(IRunContext context) {
			if (Paused || gameOver) {
				return;
			}
			timeElapsed = context.TotalTime;

			// When done, if it's possible, cast the spell.
			// This way humanoid procrastination is easiest to reproduce.
			if (useWhenDone != null) {
				// A queued button blocks any new decision until its delay passes, and it is
				// dropped even when it is not Available at that moment.
				if (timeElapsed >= waitUntilTimeElapsed) {
					if (useWhenDone.Available) {
						useWhenDone.InternalUse();
					}
					useWhenDone = null;
				} else {
					return;
				}
			}
			Decide(context);
		}

		void FreezeAI(int extra = 0) {
			// Higher tiers wait less: with BaseAISlowdown 600, tier 0 draws from up to 600 and
			// tier 3 from up to 300; at tier 6 the range reaches zero.
			int testValue = logic.Lookup.GlobalParams.BaseAISlowdown - aiTier * (logic.Lookup.GlobalParams.BaseAISlowdown/6);
			waitUntilTimeElapsed = timeElapsed + rng.Next(testValue) + extra;
		}

		void Use(IBattleUiButtonModel button) {
			useWhenDone = button;
			FreezeAI();
		}

		/// <summary>
		/// Matches by stats Id, so every living copy of one unit type maps onto the same AIUnit.
		/// </summary>
		AIUnit FindUnit(int entity) {
			for (int i = 0; i < units.Length; i++) {
				if (lookup.Stats[entity].Id == units[i].Stats.Id) {
					return units[i];
				}
			}
			return null;
		}

		void OnVisualAdded(int entity) {
			// Counts on visual add rather than on spawn, so units without Stats and Health
			// (spells, effects) are skipped.
			if (logic.Manager.EntityHas(entity, lookup.Stats.Id |lookup.Health.Id) && IsMyUnit(entity)) {
				var unit = FindUnit(entity);
				if (unit != null) {
					unit.LivingCount++;
					totalLivingUnits++;
				}
			}
		}

		void OnUnitDestroyed(int entity) {
			if (logic.Manager.EntityHas(entity, lookup.Stats.Id) &&
				lookup.Team[entity] == lookup.Team[characterId]) {
				var unit = FindUnit(entity);
				if (unit != null) {
					unit.LivingCount--;
					totalLivingUnits--;
				}
			}
		}

		void OnGameOver(MissionRecord record) {
			gameOver = true;
		}

		AIUnit AnalyzeUnit(IBattleUiButtonModel x) {
			UnitStats unit = lookup.Stats[x.Entity];
			// SummonCooldown is in milliseconds; a cooldown of 0 gives infinite per-second rates.
			float summonSeconds = (float)unit.SummonCooldown / 1000f;
			return new AIUnit {
				Stats = unit,
				AoEThreat = HasAoE(unit),
				Hps = unit.Health / summonSeconds,
				Dps = CalculateDeeps(unit) / summonSeconds,
				Ecs = unit.Cost / summonSeconds,
				Button = x
			};
		}

		void AnalyzeTeam() {
			units = new AIUnit[battleModel.UnitButtons.Count];
			for (int i = 0; i < battleModel.UnitButtons.Count; i++) {
				UnitStats unit = lookup.Stats[battleModel.UnitButtons[i].Entity];
				units[i] = AnalyzeUnit(battleModel.UnitButtons[i]);
				if (priciestUnit < unit.Cost) {
					priciestUnit = unit.Cost;
				}
			}
		}

		bool HasAoE(UnitStats stats) {	// Enemy or allied.
			if (stats.Splash) return true;
			if (stats.Perks.Contains("LivingBomb")) return true;
			if (stats.Perks.Contains("Suicider1")) return true;
			if (stats.Perks.Contains("Mine1")) return true;
			return false;
		}

		// Whether anyone of the players has lost their Core.
		bool IsGameOver(IRunContext context) {
			return !context.Manager.EntityHas(characterId, Components.Health.Id) ||
				!context.Manager.EntityHas(enemyId, Components.Health.Id);
		}

		// Whether a given entity belongs to the entity/player.
		bool IsMyUnit(int entity) {
			return lookup.Team[entity] == lookup.Team[characterId];
		}

		// Approximates the damage bang for the buck.
		float CalculateDeeps(UnitStats stats) {
			// A zero attack period would divide by zero, so the raw Attack is used instead.
			if ((stats.AttackCooldown + stats.AttackTiming) == 0) {
				return stats.Attack;
			}
			// Attack 30 with cooldown 1500 and timing 500 gives 30 / 2.0 = 15 per second.
			return stats.Attack / (((float)stats.AttackCooldown + (float)stats.AttackTiming) / 1000f);
		}

		List<FieldUnit> TrackFieldUnits(IRunContext context) {
			int fieldUnitCount = context.Manager.FilterEntitiesInto(unitBuffer, lookup.Health.Id | lookup.Stats.Id);
			var result = new List<FieldUnit>();
			for (int i = 0; i < fieldUnitCount; i++) {
				result.Add(new FieldUnit {
					Team = lookup.Team[unitBuffer[i]],
					Stats = lookup.Stats[unitBuffer[i]],
					Position = lookup.Position[unitBuffer[i]]
				});
			}
			return result;
		}

		void ScoreUnitValue(AIUnit unit, IRunContext context, List<FieldUnit> field) {
			float baseValue = 1f;

			int entity = unit.Button.Entity;
			ChargingComponentList.Charging charging = lookup.Charging[entity];

			// Since we don't have push-chains anymore, all units are valuable by default.
			float deployPossibilityScore = (float)Math.Max(totalLivingUnits, 1) / (float)units.Length /
				Math.Max(unit.LivingCount, 1);
			baseValue *= AdjustRepresentationWeight(unit, deployPossibilityScore);

			// Predicts the chance the unit will be deployed soon.
			// This process will be repeated for all units in the queue, the pattern will naturally
			// create more desirable chances for the units that can immediately be deployed right now.
			float soonAvailableScore = charging.CurrentCharge / charging.MaxCharge;
			baseValue *= AdjustCooldownWeight(unit, soonAvailableScore);

			// This way spells can also be prioritized a bit.
			if (unit.Stats.EffectOnly) {
				// The spell adjustment receives the running score and multiplies it back in, so it
				// is applied squared.
				baseValue *= AdjustSpellWeight(unit, baseValue);
			}

			unit.Value = AdjustProgressionWeight(unit, baseValue);
		}

		float AdjustRepresentationWeight(AIUnit unit, float baseValue) {
			if (unit.Stats.UnitType == UnitTypes.Tank && unit.LivingCount == 0) {
				baseValue *= 2f;			// Tanks are valuable when hasn't been summoned.
			}
			return baseValue;
		}

		float AdjustCooldownWeight(AIUnit unit, float baseValue) {
			return baseValue;
		}

		float AdjustProgressionWeight(AIUnit unit, float baseValue) {
			// The 0.2 floor keeps units with zero ProgressionRatio in the running.
			return baseValue * (0.2f + unit.Stats.ProgressionRatio);
		}

		void Decide(IRunContext context) {
			List<FieldUnit> field = TrackFieldUnits(context);
			for (int i = 0; i < units.Length; i++) {
				ScoreUnitValue(units[i], context, field);
			}
			
			// Negated comparison sorts highest Value first, which DecideOnCasting relies on.
			Array.Sort(units, delegate (AIUnit l, AIUnit r) {
				return -l.Value.CompareTo(r.Value);
			});

			// Here we rely on already sorted "units".
			// We max out by spending all mana on a better unit, but cast something if we have to.
			DecideOnCasting(0, (int)lookup.Charging[characterId].CurrentCharge);
		}

		void DecideOnCasting(int index, int availableMana) {
			if (index >= units.Length) {
				return;
			}
			// Stops at the first unit it cannot afford, even if a cheaper one ranks lower.
			if (units[index].Stats.Cost <= availableMana) {
				if (units[index].Button.Available) {
					Use(units[index].Button);
				} else {
					// With exactly 10 mana nothing is reserved; otherwise the cost of the unready
					// unit is set aside before the next one is tried.
					DecideOnCasting(index + 1, Math.Max(0, (availableMana == 10) ? availableMana : availableMana - units[index].Stats.Cost));
				}
			}
		}

		float AdjustSpellWeight(AIUnit spell, float baseValue) {
			EffectStats stats = lookup.EffectStats[spell.Button.Entity];

			// That should be a simple way to add exceptions later by having a big ugly switch statement.
			// This is definitely faster than going around with reverse engineering.
			switch (stats.Type) {
				case "Lightning":
				case "FirePillar":
					// Just spam when there are at least 2 enemies.
					var potentialTargets = targets.GetAllTargetsFor(lookup.Team[characterId], targets.NearestTargetPosFor(lookup.Team[characterId],
							lookup.Position[characterId], true), stats.Range, filterUnitsOnly);
					// One target gives 0 and three give 1, so a single enemy suppresses the cast.
					baseValue *= (potentialTargets.Count-1) / 2f;
					break;
				case "Healing":
					// Healing is a bit harder to implement.
					// The idea is simple. We are looking for at least min 1 wounded unit.
					var woundedUnits = targets.GetAllTargetsFor(Tools.FlipSide(lookup.Team[characterId]), 0f, 30f, filterWoundedOnly);
					float maxWoundedness = 0f;
					for (int i = 0; i < woundedUnits.Count; i++) {
						float currentWoundedness = (float)lookup.Health[woundedUnits[i]] / (float)lookup.Stats[woundedUnits[i]].Health;
						maxWoundedness += currentWoundedness;
						baseValue *= (1f - currentWoundedness);		// The less wounded they are, the more reluctant the AI gets.
					}
					// The score is scaled by the summed health fraction and by each unit's missing
					// health, so one unit near full health pulls it down sharply.
					baseValue *= maxWoundedness;
					break;
				case "Battlerage":
					// Hah, this one is easier, just count the units.
					// I know we need a better evaluation criteria for this spell, but we are not going there quite yet.
					var livingUnits = targets.GetAllTargetsFor(Tools.FlipSide(lookup.Team[characterId]), 0f, 30f, filterUnitsOnly);
					// Battlerage is fairly simple. Fewer units it can activate upon the faster it deteriorates.
					baseValue *= livingUnits.Count/3;
					break;
				case "Slow":
				case "DeepFreeze":
					var livingUnitsFrost = targets.GetAllTargetsFor(lookup.Team[characterId], 0f, 30f, filterUnitsOnly);
					// Integer division: fewer than 4 units yields 0.
					baseValue *= livingUnitsFrost.Count/4;
					break;
				case "Hurricane":
					float distance = Math.Abs(targets.NearestTargetPosFor(lookup.Team[characterId], lookup.Position[characterId], true) - lookup.Position[characterId]);
					if (distance < whirlwindThreshold) {
						// With a threshold of 6 and a distance of 2 the multiplier is 6 / 2 * 0.5
						// = 1.5; a distance of 0 gives infinity.
						baseValue *= (whirlwindThreshold / distance) * 0.5f;
					} else {
						baseValue = 0f;		// Don't cast Whirlwind if there are no units nearby.
					}
					break;
			}
			return baseValue;
		}
	}
}
