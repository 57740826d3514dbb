/*
 * Data record of summoner attack settings: an enable flag, power, range, projectile id, attack
 * speed, start and end timing, projectile speed and splash range.
 */
namespace App.Db
{
    public class SummonerAttacks
    {
        public bool Enabled;
        public float Power;
        public float Range;
        public string ProjectileId;
        public float AttackSpeed;
        public float AttackTiming;
        public float AttackTimingEnd;
        public float ProjectileSpeed;
        public float SplashRange;
    }
}
