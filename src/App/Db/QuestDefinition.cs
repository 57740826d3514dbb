/*
 * Describes one quest as plain data: its identifiers and display keys, lists of unlock and lock
 * conditions, and the tasks to complete. Conditions and tasks keep Type, Op and Value as strings,
 * so nothing here ties them to TaskType, and any parsing happens elsewhere.
 */
using System.Collections.Generic;

namespace App.Db {
    public class QuestDefinition {
        /// <summary>
        /// Members take values 0 upward in declaration order, so inserting or reordering names
        /// changes the numeric value of every later member.
        /// </summary>
        public enum TaskType {
            gotSoft,
            gotHard,
            spentSoft,
            spentHard,
            unlockedUpgrade,
            boughtHard,
            leveledUp,
            usedConsumable,
            usedFriendMinion,
            wonMissionPVP,
            wonMissionPVE,
            killedMinionInFaction,
            killedMinionRanged,
            killedMinion,
            killedMinionType,
            gotMinionWithRarity,
            gotMinion,
            changedPartySize,
            gotMissionStar,
            minionLeveledUp,
            playMissionPVP,
            appliedSkillRune,
            gotMinionType,
            facebookLogin,
            findFacebookFriends,
            setNick,
            setChampion,
            sentFriendRequest,
            claimedFreeChest,
            wonTrophies,
            requestCard,
            donateCard,
            useSpell,
        }

        public string Id;
        public string QuestDescID;
        public string QuestName;
        public string QuestNameID;
        public string QuestType;
        public string QuestIcon;
        public string Category;
        public string RewardChest;
        public string UniqueRewardId;

        /// <summary>
        /// The three lists are not created here and stay null until assigned.
        /// </summary>
        public List<ConditionDefinition> Unlock;
        public List<ConditionDefinition> Lock;
        public List<TaskDefinition> Tasks;

        public class ConditionDefinition {
            public string Type;
            public string Op;
            public string Value;
        }

        public class TaskDefinition {
            public string Type;
            public int Count;
            public string Param;
            public int SkipPrice;
        }
    }   
}
