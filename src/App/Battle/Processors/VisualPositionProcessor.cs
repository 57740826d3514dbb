/*
 * Copies each Visual entity's logical position, multiplied by logicToVisualScale, into its visual
 * position every frame. With scale 0.1, position 25 becomes 2.5.
 */
namespace App.Battle.Processors
{
    using Lib.ECS;

    public class VisualPositionProcessor : GameProcessor
    {
        private readonly float logicToVisualScale;

        public VisualPositionProcessor(ComponentLookup lookup, float logicToVisualScale)
            : base(lookup, Filter.CreateFilter(lookup.Visual))
        {
            this.logicToVisualScale = logicToVisualScale;
        }

        protected override void Run(IRunContext context)
        {
            var filtered = context.Manager.FilteredEntities;
            for (var i = 0; i < context.Manager.FilteredCount; ++i)
            {
                var entity = filtered[i];

                // update visual position
                Components.Visual[entity].Position = logicToVisualScale * Components.Position[entity];
            }
        }
    }
}
