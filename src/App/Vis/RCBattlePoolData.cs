namespace App.Vis
{
    using System;
    using System.Collections.Generic;
#if UNITY_5_4
    using UnityEngine.CrashLog;

#else
#endif
    using UnityEngine;

    public class RCBattlePoolData : MonoBehaviour
    {
        public enum GroupType
        {
            Unit,
            Summoner,
            Projectile,
            Effect,
            GroundStep,
            Builder
        }

        [Serializable]
        public class Group
        {
            public GroupType Type;
            public int InitialCount;
            public int MaxCount;
            public int MinimalCount;
            public bool UseMinimalCount;
        }
        
        [SerializeField]
        private List<Group> poolRecs;

        public Group GetGroup(GroupType type)
        {
            return poolRecs.Find(x => x.Type == type);
        }
    }
}
