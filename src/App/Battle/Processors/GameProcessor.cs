/*
 * A base processor that keeps the component lookup as Components for subclasses and passes the
 * filter on to BaseProcessor.
 */
using Lib.ECS;

namespace App.Battle.Processors
{
    public abstract class GameProcessor : BaseProcessor
    {
        protected readonly ComponentLookup Components;

        protected GameProcessor(ComponentLookup lookup, Filter filter) : base(filter)
        {
            this.Components = lookup;
        }
    }
}
