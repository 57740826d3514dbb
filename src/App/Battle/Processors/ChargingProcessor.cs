/*
 * Adds frame time to each charging entity's charge. Once TotalTime passes SpeedUpBeginTime, one
 * shared multiplier starts growing with frame time, up to SpeedUpMaxCoef. Only entities whose
 * Charging entry has SpeedUp set use that multiplier; the rest charge at rate 1.
 */
using App.Battle.Components;
using Lib.ECS;

namespace App.Battle.Processors
{
    public class ChargingProcessor : GameProcessor
    {
        public const int SpeedUpBeginTime = 30000;
        /// <summary>
        /// Growth per unit of frame time, so the multiplier needs about 120000 time units to rise
        /// from 1 to 2; e.g. a 16-unit frame adds about 0.000133.
        /// </summary>
        public const float SpeedUpCoef = 0.00000833333333f;
        public const float SpeedUpMaxCoef = 2f;

        /// <summary>
        /// Instance state that persists across runs and is never reset here.
        /// </summary>
        private float speedUp = 1f;

        public ChargingProcessor(ComponentLookup manager) : base(manager, Filter.CreateFilter(manager.Charging))
        {
        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;

            if (context.TotalTime > SpeedUpBeginTime)
            {
                // The cap is tested before adding, so the final step can push speedUp slightly
                // past 2.
                if (speedUp < SpeedUpMaxCoef)
                {
                    speedUp += SpeedUpCoef*context.FrameTime;
                }
            }

            for (var i = 0; i < context.Manager.FilteredCount; i++)
            {
                if (Components.Charging[entities[i]].SpeedUp)
                {
                    Components.Charging.IncChargeByTime(entities[i], context.FrameTime, speedUp);
                }
                else
                {
                    Components.Charging.IncChargeByTime(entities[i], context.FrameTime, 1f);
                }
            }
        }
    }
}
