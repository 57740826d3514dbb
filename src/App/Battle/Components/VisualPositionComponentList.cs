/*
 * Maps each entity to its IVisualUnit, exposed on the lookup as Visual.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class VisualPositionComponentList : ComponentList<IVisualUnit> {
        public VisualPositionComponentList(EntityManager manager) : base("VisualPosition", manager) {
        }
    }
}
