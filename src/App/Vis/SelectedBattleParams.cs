/*
 * Collects the options chosen for the next battle: opponent, friend, mode, arena, mission and
 * retry flags. It also keeps a BattleRandom tied to Seed. Setting Seed rebuilds the generator, and
 * the getter creates one lazily from the current seed, which is 0 if Seed was never set.
 */
using App.Battle;
using App.Db;
using App.Usr.Data;

namespace App.Vis
{
    public class SelectedBattleParams
    {
        private int seed;
        private BattleRandom battleRandom;

        public UserInfo Opponent { get; set; }
        public string FriendId { get; set; }
        public BattleModes Mode { get; set; }
        public int Seed
        {
            get
            {
                return seed;
            }
            set
            {
                // Any assignment, even of the same value, creates a fresh generator, so the random
                // sequence restarts from the seed.
                seed = value;
                battleRandom = new BattleRandom();
                battleRandom.Init(Seed);
            }
        }
        public UserInfo Pvp { get; set; }
        public string Arena { get; set; }
        public Mission MissionTemplate { get; set; }
        public bool Revenge { get; set; }
        public bool Retry { get; set; }

        public BattleRandom BattleRandom
        {
            get
            {
                if (battleRandom == null)
                {
                    battleRandom = new BattleRandom();
                    battleRandom.Init(Seed);
                }
                return battleRandom;
            }
        }
    }
}
