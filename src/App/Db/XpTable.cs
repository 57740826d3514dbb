/*
 * Keeps ordered levels, each with its XP to the next level and a level-up Reward.
 */
using System.Collections.Generic;

namespace App.Db {
    public class XpTable
    {
        public XpTable()
        {
            Levels = new List<Level>();
        }

        public List<Level> Levels { get; set; }

        /// <summary>
        /// The level is 1-based: Required(1) reads Levels[0], and 0 or a level past Count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int Required(int level)
        {
            return Levels[level - 1].ToNext;
        }

        public class Level
        {
            public int ToNext { get; set; }
            public Reward LevelUpReward { get; set; }
        }
    }
}
