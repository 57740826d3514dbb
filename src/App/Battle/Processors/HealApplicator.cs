/*
 * Raises an entity's Health by an amount, capped at a maximum taken from its Stats, otherwise its
 * Character, otherwise 1000. OnHealed is raised only when a heal was actually applied.
 */
using System;

namespace App.Battle.Processors {
    public class HealApplicator {
        private readonly ComponentLookup lookup;
        private readonly Lib.ECS.EntityManager manager;

        public event Action<int> OnHealed;

        public HealApplicator(Lib.ECS.EntityManager manager, ComponentLookup lookup) {
            this.lookup = lookup;
            this.manager = manager;
        }

        public void Heal(int entity, int amount) {
            int maxHealth = 1000;
            if (manager.EntityHas(entity, lookup.Stats.Id)) {
                maxHealth = lookup.Stats[entity].Health;
            }
            else if (manager.EntityHas(entity, lookup.Character.Id)) {
                maxHealth = lookup.Character[entity].Health;
            }

            // An entity already at or above the cap is left unchanged and raises no event; with
            // health 90, cap 100 and amount 30, health becomes 100.
            if (lookup.Health[entity] < maxHealth) {
                lookup.Health[entity] = Math.Min(lookup.Health[entity] + amount, maxHealth);
                if (OnHealed != null) {
                    OnHealed(entity);
                }
            }
        }
    }
}
