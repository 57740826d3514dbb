/*
 * Keeps a list of aura descriptions per entity and reports each addition with its index.
 */
using System;
using System.Collections.Generic;
using Lib.ECS;

namespace App.Battle.Components {
    public class AuraComponentList : SmallComponentList<List<AuraComponentList.Info>> {
        public struct Info {
            public AuraTypes AuraType;
            public float Range;
            public float Power;
            public UnitStatuses Status;
        }

        public AuraComponentList(EntityManager manager) : base("Aura", manager) {
        }

        public event Action<int, int> OnAuraAdded; // entity, info index

        /// <summary>
        /// Appends to the existing list, or creates a one-item list and registers the component
        /// with the given manager. The event's index is the new item's position, e.g. 1 for an
        /// entity's second aura.
        /// </summary>
        public void AddAura(int entity, Info info, EntityManager manager) {
            if (manager.EntityHas(entity, Id)) {
                Components[entity].Add(info);
            }
            else {
                Components[entity] = new System.Collections.Generic.List<Info> { info };
                manager.AddComponent(entity, Id);
            }
            if (OnAuraAdded != null)
                OnAuraAdded.Invoke(entity, Components[entity].Count - 1);
        }
    }
}
