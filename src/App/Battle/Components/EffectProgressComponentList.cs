/*
 * Records, per entity, when an effect started and an integer progress value.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class EffectProgressComponentList : ComponentList<EffectProgressComponentList.EffectProgress> {
        public struct EffectProgress {
            public int StartTime;
            public int Progress;
        }

        public EffectProgressComponentList(EntityManager manager) : base("EffectProgress", manager) {
        }

        /// <summary>
        /// Changes only Progress; StartTime keeps its value.
        /// </summary>
        public void SetProgress(int entity, int amount) {
            Components[entity].Progress = amount;
        }
    }
}
