/*
 * Stores one int per entity under the name "Attacking"; DamageApplicator removes it on kill or
 * stun.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class AttackingComponentList : ComponentList<int> {
        public AttackingComponentList(EntityManager manager) : base("Attacking", manager) {
        }
    }
}
