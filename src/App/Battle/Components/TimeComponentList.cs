/*
 * Holds per-entity movement and attack time coefficients, which are adjusted additively, and
 * reports every change through OnChanged.
 */
using System;
using Lib.ECS;

namespace App.Battle.Components {
    public class TimeComponentList : ComponentList<TimeComponentList.Times> {

        public struct Times{
            public float Movement;
            public float Attack;
        }

        public TimeComponentList(EntityManager manager) : base("Time", manager) {
        }

        /// <summary>
        /// Listeners receive a copy of the whole Times struct after the change, with both fields
        /// included.
        /// </summary>
        public event Action<int, Times> OnChanged;
        
        /// <summary>
        /// Increase and Decrease with the same coef cancel out: Movement 1.0 plus 0.25 and then
        /// minus 0.25 returns to 1.0.
        /// </summary>
        public void IncreaseMovementBy(int entity, float coef) {
            Components[entity].Movement += coef;
            if (OnChanged != null) OnChanged.Invoke(entity, Components[entity]);
        }

        public void DecreaseMovementBy(int entity, float coef) {
            Components[entity].Movement -= coef;
            if (OnChanged != null) OnChanged.Invoke(entity, Components[entity]);
        }

        public void IncreaseAttackBy(int entity, float coef) {
            Components[entity].Attack += coef;
            if (OnChanged != null) OnChanged.Invoke(entity, Components[entity]);
        }

        public void DecreaseAttackBy(int entity, float coef) {
            Components[entity].Attack -= coef;
            if (OnChanged != null) OnChanged.Invoke(entity, Components[entity]);
        }

        /// <summary>
        /// Adds coef to both fields with one notification instead of two; DecreaseAllBy reverses
        /// it.
        /// </summary>
        public void IncreaseAllBy(int entity, float coef) {
            Components[entity].Attack += coef;
            Components[entity].Movement += coef;
            if (OnChanged != null) OnChanged.Invoke(entity, Components[entity]);
        }

        public void DecreaseAllBy(int entity, float coef) {
            Components[entity].Attack -= coef;
            Components[entity].Movement -= coef;
            if (OnChanged != null) OnChanged.Invoke(entity, Components[entity]);
        }
    }
}
