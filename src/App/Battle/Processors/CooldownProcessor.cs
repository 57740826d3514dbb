/*
 * Counts down each entity's Cooldown by frame time scaled by its Time Attack factor and removes
 * the component once it reaches zero, so having a Cooldown means still waiting.
 */
using App.Battle.Components;
using Lib.ECS;

namespace App.Battle.Processors
{
    public class CooldownProcessor : GameProcessor
    {
        public CooldownProcessor(ComponentLookup manager) : base(manager, Filter.CreateFilter(manager.Cooldown))
        {
        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;

            for (int i = 0; i < context.Manager.FilteredCount; i++)
            {
                var entity = entities[i];

                // Truncated to int; e.g. FrameTime 16 with an Attack factor of 1.5 gives 24. Every
                // filtered entity must also have a Time entry.
                var speedUp = (int)(context.FrameTime * Components.Time[entity].Attack);
                var cooldown = Components.Cooldown[entity] - speedUp;
                // Zero or below removes the component instead of storing a non-positive value.
                if (cooldown <= 0)
                {
                    Components.Cooldown.RemoveComponent(entity);
                }
                else
                {
                    Components.Cooldown[entity] = cooldown;
                }
            }
        }
    }
}
