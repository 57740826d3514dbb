/*
 * Advances a match through timed phases on each run while time limits are enabled. Initial moves
 * straight to Normal, Normal becomes Boosted once total time passes the boost start, and Boosted
 * becomes Final once the boost window ends. Entering Boosted multiplies the player's and the
 * enemy's charge speed by the boost coefficient, and entering Final divides it back. When total
 * time exceeds the match duration the phase is set to Over, which the switch has no case for, so
 * no later transition happens. Every change goes through ChangePhase, which raises
 * OnTimePhaseChanged.
 */
using System;
using Lib.ECS;

namespace App.Battle.Processors
{
    public class TimePhaseProcessor : GameProcessor
    {
        /// <summary>
        /// At most one phase change happens per Run call, so passing several thresholds at once
        /// takes several runs to catch up.
        /// </summary>
        private TimePhases timePhase;

        public TimePhaseProcessor(ComponentLookup lookup) : base(lookup, Filter.CreateFilter(new System.Collections.Generic.List<BaseComponentList>() {
            lookup.Character
        }, new System.Collections.Generic.List<BaseComponentList>()))
        {
            timePhase = TimePhases.Initial;
        }

        public event Action<TimePhases> OnTimePhaseChanged;

        protected override void Run(IRunContext context)
        {
            if (!Components.GlobalParams.TimeLimits.Enabled)
            {
                return;
            }

            if (timePhase != TimePhases.Over && Components.GlobalParams.TimeLimits.MatchDuration < context.TotalTime)
            {
                ChangePhase(TimePhases.Over);
            }

            switch (timePhase)
            {
                case TimePhases.Initial:
                    ChangePhase(TimePhases.Normal);                    
                    break;
                case TimePhases.Normal:
                    // The comparison is strict, so at exactly BoostStartMs nothing changes.
                    // Example: with BoostStartMs 60000 and BoostCoef 2, a charge speed of 1000
                    // becomes 2000 on the first run after 60000.
                    if (Components.GlobalParams.TimeLimits.BoostStartMs < context.TotalTime)
                    {
                        ChangePhase(TimePhases.Boosted);
                        Components.Charging.SetChargeSpeedMs(Components.Logic.PlayerId, Components.Charging[Components.Logic.PlayerId].ChargeSpeedMs * Components.GlobalParams.TimeLimits.BoostCoef);
                        Components.Charging.SetChargeSpeedMs(Components.Logic.EnemyId, Components.Charging[Components.Logic.EnemyId].ChargeSpeedMs * Components.GlobalParams.TimeLimits.BoostCoef);
                    }
                    break;
                case TimePhases.Boosted:
                    // The boost ends after BoostStartMs + BoostDurationMs. With 60000 + 30000, the
                    // speed of 2000 is divided back to 1000 on the first run after 90000.
                    if (Components.GlobalParams.TimeLimits.BoostStartMs + Components.GlobalParams.TimeLimits.BoostDurationMs < context.TotalTime)
                    {
                        ChangePhase(TimePhases.Final);
                        Components.Charging.SetChargeSpeedMs(Components.Logic.PlayerId, Components.Charging[Components.Logic.PlayerId].ChargeSpeedMs / Components.GlobalParams.TimeLimits.BoostCoef);
                        Components.Charging.SetChargeSpeedMs(Components.Logic.EnemyId, Components.Charging[Components.Logic.EnemyId].ChargeSpeedMs / Components.GlobalParams.TimeLimits.BoostCoef);
                    }
                    break;
            }
        }


        /// <summary>
        /// The phase is stored before listeners are notified, so handlers that read the processor
        /// see the new state.
        /// </summary>
        private void ChangePhase(TimePhases phase)
        {
            timePhase = phase;
            if (OnTimePhaseChanged != null)
            {
                OnTimePhaseChanged(phase);
            }
        }
    }
}
