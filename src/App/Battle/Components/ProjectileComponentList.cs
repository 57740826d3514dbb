/*
 * Stores each projectile's target position, previous position, penetration flag and, for chain
 * skills, its source; ReduceHealth ignores entities that have this component.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class ProjectileComponentList : ComponentList<ProjectileComponentList.Data> {
        public struct Data {
            public float TargetPos;
            public float Previous;
            public int Source; // for chain skills
            public float SourcePos; // only for chain skills
            public bool Penetrating;

            /// <summary>
            /// The arguments come in a different order from the fields: penetrating comes before
            /// source and sourcePos.
            /// </summary>
            public Data(float target, float previous, bool penetrating, int source, float sourcePos) {
                TargetPos = target;
                Previous = previous;
                Penetrating = penetrating;
                Source = source;
                SourcePos = sourcePos;
            }
        }

        public ProjectileComponentList(EntityManager manager) : base("Projectile", manager) {
        }

        /// <summary>
        /// Overwrites the stored previous position; the other fields are unchanged.
        /// </summary>
        public void UpdatePrevious(int entity, float position) {
            Components[entity].Previous = position;
        }

        public void UpdateTargetPos(int entity, float position) {
            Components[entity].TargetPos = position;
        }
    }
}
