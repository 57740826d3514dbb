namespace Lib.ECS
{
    /// <summary>
    /// A system run by the ProcessorScheduler on the entities its filter selects; Run finds them
    /// in context.Manager.FilteredEntities.
    /// </summary>
    public abstract class BaseProcessor
    {
        protected BaseProcessor(Filter filter)
        {
            Filter = filter;
        }

        public Filter Filter { get; private set; }

        protected abstract void Run(IRunContext context);

        internal void Execute(IRunContext context)
        {
            Run(context);
        }
    }
}
