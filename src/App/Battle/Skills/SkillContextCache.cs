/*
 * Pools SkillContext objects in a queue so events can reuse them. GetSkillContext hands out a
 * recycled or new context with its per-event fields reset, and SkillContext.Dispose returns it
 * through ReleaseSkillContext.
 */
using System.Collections.Generic;
using System.Linq;
using Lib.ECS;

namespace App.Battle.Skills
{
    public class SkillContextCache
    {
        readonly EntityManager manager;

        readonly ComponentLookup lookup;

        readonly Queue<SkillContext> cache;

        public SkillContextCache(EntityManager manager, ComponentLookup lookup)
        {
            this.manager = manager;
            this.lookup = lookup;
            this.cache = new Queue<SkillContext>();
        }

        public SkillContext GetSkillContext(SkillEvents skillEvent, int source, int target, IRunContext runContext)
        {
            SkillContext context;
            if (cache.Any())
            {
                context = cache.Dequeue();
                // A recycled context still holds the previous event's targets, and clearing them
                // here keeps them out of the next event.
                context.EffectTargets.Clear();
            }
            else
            {
                context = new SkillContext(this) { Manager = manager, Lookup = lookup };
            }
            context.SkillEvent = skillEvent;
            context.Source = source;
            context.Target = target;
            // -1 marks no effect target, the same sentinel Evaluate uses for Source and Target.
            context.EffectTarget = -1;
            context.Interrupting = false;
            // SpaceId is not reset here, so a reused context carries the last value until a
            // trigger overwrites it.
            context.Value = 0;
            context.Value2 = 0;
            context.FloatValue = 0;
            context.RunContext = runContext;
            return context;
        }

        public void ReleaseSkillContext(SkillContext context)
        {
            // Nothing checks for duplicates, so a context released twice would later be handed to
            // two callers at once.
            cache.Enqueue(context);
        }
    }
}
