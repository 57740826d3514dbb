/*
 * Describes an enemy side for a mission: summoner name and skin, boss flag, health, AI pattern,
 * spawn pressure and a unit list. GetEnemyTeam fills it from mission rows, giving Name and SkinId
 * the same summoner id.
 */
using System;
using System.Collections.Generic;
namespace App.Db {
	public class EnemyDefinition {

		public class EnemySkill {
			public string Type { get; set; }

			public int Cooldown { get; set; }
			public int ChargeUpTime { get; set; }
			public int Count { get; set; }
			public int Cost { get; set; }
			public int Power { get; set; }
		}

		public class EnemyUnit {
			/// <summary>
			/// GetEnemyTeam assigns only Regular or Boss, choosing Boss when the spawn has
			/// ShowHealthbar set.
			/// </summary>
			public enum UnitClasses {
				Regular,
				Miniboss,
				Boss
			}

			public string UnitId { get; set; }

			public int Level { get; set; }

			public UnitClasses UnitClass { get; set; }

			public float DamageModifier { get; set; }
			public float HealthModifier { get; set; }

			public List<string> ExtraPerks { get; set; }
		}

		public string Name { get; set; }

		public string SkinId { get; set; }

		public bool Boss { get; set; }

		public List<EnemyUnit> Units { get; set; }

		public int Health { get; set; }

		public int Level { get; set; }

		public string AIPattern { get; set; }

		public float SpawnPressure { get; set; }
	}
}
