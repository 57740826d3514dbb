/*
 * One enemy unit entry in a mission's spawn list, read by GetEnemyTeam.
 */
#region

using JetBrains.Annotations;

#endregion

namespace App.Db.Json {

    public class MinionSpawn {

        public float Cooldown;

        public int LevelBonus;

        public string Minion;

        /// <summary>
        /// Set by deserialization; GetEnemyTeam makes the unit a Boss when true.
        /// </summary>
        [UsedImplicitly]
        public bool ShowHealthbar;

        public string Perk1;

        public string Perk2;

        public string Perk3;

        /// <summary>
        /// GetEnemyTeam reads 0 or below as 1, for both modifiers.
        /// </summary>
        public float DamageModifier;

        public float HealthModifier;
    }
}
