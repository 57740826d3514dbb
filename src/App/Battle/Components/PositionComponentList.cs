/*
 * Stores one float position per entity under the name "Position".
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class PositionComponentList : ComponentList<float> {
        public PositionComponentList(EntityManager manager) : base("Position", manager) {

        }
    }
}
