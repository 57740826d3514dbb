/*
 * Stores one int cooldown per entity.
 */
using System;
using Lib.ECS;

namespace App.Battle.Components {
    public class CooldownComponentList : ComponentList<int> {
        public CooldownComponentList(EntityManager manager) : base("Cooldown", manager) {
        }

        /// <summary>
        /// Never shortens an existing cooldown: a stored 3000 with a new 2000 stays 3000, while a
        /// new 4000 replaces it. An entity without one gets the value added.
        /// </summary>
        public void AddOrUpdateCooldown(int entity, int cooldown) {
            if (Manager.EntityHas(entity, Id)) {
                cooldown = Math.Max(cooldown, Components[entity]);
                Components[entity] = cooldown;
            }
            else
                AddComponent(entity, cooldown);
        }
    }
}
