/*
 * Holds current integer health; DamageApplicator lowers it and removes it at zero.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class HealthComponentList : ComponentList<int> {
        public HealthComponentList(EntityManager manager) : base("Health", manager) {
        }
    }
}
