/*
 * Runs the stun and corpse stage for each entity with a Stunned component. For units with a
 * positive StunDuration, it applies a speed that fades to zero during the first StopTime ms after
 * the stun starts, and removes Moving after that. Once Stunned.End has passed, Moving and Stunned
 * are removed. An entity with no Health at that point is recorded as a soul and deleted.
 */
using Lib.ECS;


namespace App.Battle.Processors
{
    using Components;

    public class StunnedProcessor : GameProcessor
    {
        /// <summary>
        /// Player units are pushed toward negative positions and enemy units toward positive ones.
        /// </summary>
        public const float InitialStunSpeed = 0.005f;
        public const int CorpseDuration = 3000; //3 sec

        public const int StopTime = 1000;

        public StunnedProcessor(ComponentLookup manager) : base(manager, Filter.CreateFilter(manager.Stunned))
        {
        }

        protected override void Run(IRunContext context)
        {
            var filtered = context.Manager.FilteredEntities;

            for (var i = 0; i < context.Manager.FilteredCount; ++i)
            {
                var entity = filtered[i];
                if (Components.Stats[entity].StunDuration > 0)
                {
                    if (context.TotalTime - Components.Stunned[entity].Start < StopTime)
                    {
                        // The ratio is the elapsed stun time over StunDuration, not over StopTime.
                        // With StunDuration shorter than StopTime, the ratio passes 1 before the
                        // speed stops being set.
                        Components.Moving.SetSpeed(entity,
                            Interpolate(Components.Team[entity] == CombatSide.Player ? -InitialStunSpeed : InitialStunSpeed, 0, (float)(context.TotalTime - Components.Stunned[entity].Start) / Components.Stats[entity].StunDuration));
                    }
                    else if (context.Manager.EntityHas(entity, Components.Moving.Id))
                    {
                        Components.Moving.RemoveComponent(entity);
                    }
                }

                // The comparison is strict, so the stage ends only on a frame after End, not on
                // End itself.
                if (Components.Stunned[entity].End < context.TotalTime)
                {
                    // End of corpse stage
                    if (context.Manager.EntityHas(entity, Components.Moving.Id))
                    {
                        Components.Moving.RemoveComponent(entity);
                    }

                    Components.Stunned.RemoveComponent(entity);

                    // Register soul
                    if (!context.Manager.EntityHas(entity, Components.Health.Id))
                    {
                        // The soul is recorded before deletion, while Team and Stats can still be
                        // read.
                        Components.DeathRecorder.AddSoul(Components.Team[entity], Components.Stats[entity]);
                        context.Manager.DeleteEntity(entity);
                    }
                }
            }
        }

        /// <summary>
        /// The weight on a is (1 - ratio)^10, and any weight above 0.9 is forced to 0. At ratio 0
        /// or 0.01 (weight about 0.904), the result is b. At ratio 0.1, the weight is about 0.349,
        /// giving about 0.349a. So the speed is zero for the first moment, jumps up, then decays
        /// toward b.
        /// </summary>
        public float Interpolate(float a, float b, float ratio)
        {
            ratio = (float)System.Math.Pow((1 - ratio), 10);
            if (ratio > 0.9f)
            {
                ratio = 0;
            }
            return b*(1 - ratio) + a*ratio;
        }
    }
}
