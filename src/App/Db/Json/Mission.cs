/*
 * Raw mission row from the JSON. ConvertMissions maps Episode to EpisodeId, UnlocksThrough to
 * PreviousMissionId, Level to EnemyLevel and Stamina into Cost, while GetEnemyTeam reads
 * EnemySummoner, EnemyHealth, AIPattern and SpawnPressure.
 */
#region

using JetBrains.Annotations;

#endregion

namespace App.Db.Json {
    public class Mission {

        public string Id;

        public int Order;

        public string Name;

        public int Level;

        public int Stamina;

        public string Episode;

        public string UnlocksThrough;

        public string EnemySummoner;

        public int EnemyHealth;

        public string AIPattern;

        public bool BossMission;

        public float GraceRatio;

        public int GracePeriod;

        public float SpawnPressure;

        public int EnrageTimer;

        public string SpecialCardReward;

        public string Type;
    }
}
