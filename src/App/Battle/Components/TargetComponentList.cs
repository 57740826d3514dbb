/*
 * Stores one int per entity under the name "Target".
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class TargetComponentList : ComponentList<int> {
        public TargetComponentList(EntityManager manager) : base("Target", manager) {
        }
    }
}
