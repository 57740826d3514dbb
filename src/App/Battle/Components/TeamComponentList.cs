/*
 * Maps each entity to its CombatSide, which also sets step-back direction.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class TeamComponentList : ComponentList<CombatSide> {
        public TeamComponentList(EntityManager manager) : base("Team", manager) {
        }
    }
}
