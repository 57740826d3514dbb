/*
 * Plain data holders with public fields and no logic: global battle tuning values, per-level
 * settings, per-player setup, and an energy level's maximum, cost and rate.
 */
using System.Collections.Generic;
using App.Battle.Components;
using App.Db.AI;

namespace App.Battle {
	public class GlobalBattleParams {
		public float SlowFactor;
		public float HasteFactor;
		public float BerserkFactor;
		public int PoisonTickMs;
		public float PoisonHealthPercent;
		public float KnockbackDurationPerDistance;
		public float KnockbackBaseDuration;
		public int KnockbackImmunityPeriod;
		/// <summary>
		/// WeightedAI derives its random action delay from this, reduced by one sixth (integer
		/// division) per PvP tier: a value of 600 at tier 2 gives 600 - 2*100 = 400, passed to
		/// rng.Next.
		/// </summary>
		public int BaseAISlowdown;
		public int AuraTickMs;
		public int PvpEnrageTimer;
		public float EnergyMax;
		public float EnergyRechargeSpeedMs;
		public float EnergyKillChargeBonus;
		public float InitialEnergyAmount;
		public Dictionary<UnitTypes, Dictionary<UnitTypes, float>> RPSCoefs;
		public BattleTimeLimits TimeLimits;
		public List<App.Db.EnergyPreset.NonLinearEnergy> NonLinearEnergies;
		public List<App.Db.EnergyPreset.EnergyStep> EnergySteps;
		public float CooldownOverdriveBonus;
	}

	public class LevelConfig {
		public string MissionId;
		public string EnvironmentId;
		public int Distance;
		public int Difficulty;
		public float SpawnPressure;
	}
	
	public class PlayerConfig {
		public CharacterStats Stats;
		public List<UnitStats> Team;
		public ScriptedAIPattern AISetup;
	}

	public class EnergyLevel {
		public int Maximum;
		public int Cost;
		public float Rate;
	}
}
