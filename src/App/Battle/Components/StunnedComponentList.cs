/*
 * Stores a stun's start and end in run-context total time; DamageApplicator uses it for both stuns
 * and corpses.
 */
using Lib.ECS;

namespace App.Battle.Components {
    public class StunnedComponentList : ComponentList<StunnedComponentList.Stunned> {
        public struct Stunned {
            public int Start;
            public int End;
        }

        public StunnedComponentList(EntityManager manager) : base("Stunned", manager) {
        }
    }
}
