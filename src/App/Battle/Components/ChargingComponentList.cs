/*
 * Accumulates a per-entity charge toward MaxCharge and raises OnChargedUp when it fills. Charge
 * grows by elapsed time times ChargeSpeedMs, or by direct amounts. The increment and reduce
 * methods keep it between 0 and MaxCharge, while SetCharge writes the value without clamping or
 * events.
 */
using System;
using Lib.ECS;

namespace App.Battle.Components {
    public class ChargingComponentList : ComponentList<ChargingComponentList.Charging> {
        public struct Charging {
            public float ChargeSpeedMs;
            public float CurrentCharge;
            public int MaxCharge;
            public bool SpeedUp;
        }

        public ChargingComponentList(EntityManager manager) : base("Charging", manager) {
        }

        public event Action<int> OnChargedUp;

        public void ResetCharge(int entity) {
            Components[entity].CurrentCharge = 0f;
        }

        public void ReduceChargeByAmount(int entity, float amount) {
            Components[entity].CurrentCharge -= amount;
            if (Components[entity].CurrentCharge < 0f)
                Components[entity].CurrentCharge = 0f;
        }

        /// <summary>
        /// Adds ChargeSpeedMs * timeMs * speedUp, caps the result at MaxCharge, and fires the event
        /// only when this call reaches the cap from below. A full charge skips everything, so the
        /// event fires once per fill. Example: speed 0.01 over 500 ms with speedUp 1 adds 5; from
        /// 98 of 100 it caps at 100 and fires.
        /// </summary>
        public void IncChargeByTime(int entity, int timeMs, float speedUp = 1f) {
            if (Components[entity].CurrentCharge < Components[entity].MaxCharge) {
                Components[entity].CurrentCharge += Components[entity].ChargeSpeedMs * timeMs * speedUp;
                if (Components[entity].CurrentCharge > Components[entity].MaxCharge)
                    Components[entity].CurrentCharge = Components[entity].MaxCharge;
                if (Components[entity].CurrentCharge == Components[entity].MaxCharge && OnChargedUp != null)
                    OnChargedUp.Invoke(entity);
            }
        }

        /// <summary>
        /// Uses the same capping and once-per-fill event as IncChargeByTime, with the raw amount as
        /// the increment.
        /// </summary>
        public void IncChargeByAmount(int entity, float amount) {
            if (Components[entity].CurrentCharge < Components[entity].MaxCharge) {
                Components[entity].CurrentCharge += amount;
                if (Components[entity].CurrentCharge > Components[entity].MaxCharge)
                    Components[entity].CurrentCharge = Components[entity].MaxCharge;
                if (Components[entity].CurrentCharge == Components[entity].MaxCharge && OnChargedUp != null)
                    OnChargedUp.Invoke(entity);
            }
        }

        public void SetChargeSpeedMs(int entity, float speedMs) {
            Components[entity].ChargeSpeedMs = speedMs;
        }

        public void SetMaxCharge(int entity, int maxCharge) {
            Components[entity].MaxCharge = maxCharge;
        }

        /// <summary>
        /// Speeds the charging up by bonus; DivAccelerateBonus with the same bonus undoes it.
        /// </summary>
        public void MulAccelerateBonus(int entity, float bonus) {
            // For example, 0.01 with bonus 1.5 becomes 0.015; only later time-based increments
            // change, not the charge already stored.
            Components[entity].ChargeSpeedMs *= bonus;
        }

        public void DivAccelerateBonus(int entity, float bonus) {
            Components[entity].ChargeSpeedMs /= bonus;
        }

        public void SetCharge(int entity, float amount) {
            Components[entity].CurrentCharge = amount;
        }
    }
}
