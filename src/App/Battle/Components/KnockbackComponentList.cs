/*
 * Keeps per-entity knockback records under the name "StatusKnockback": start time, total distance
 * and the distance still to travel.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class KnockbackComponentList : SmallComponentList<KnockbackComponentList.KnockbackInfo> {
        public class KnockbackInfo {
            public int StartTime;
            public float Distance;
            public float RemainingDistance;
        }

        public KnockbackComponentList(EntityManager manager) : base("StatusKnockback", manager)
        {

        }

    }

}
