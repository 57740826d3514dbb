using System.Collections.Generic;
using App.Battle.Components;
using Dbg;
using Lib.ECS;

namespace App.Battle.Skills
{
    /// <summary>
    /// Context for skill engine, contains info about event, source, etc.
    /// </summary>
    public class SkillContext : System.IDisposable
    {
        public SkillEvents SkillEvent;

        public int Source; // the source of the event (say, a spell casting)

        public int Target; // the target of the event (say, a spell target)

        public int Value; // a stored numeric value, say, damage

        public int Value2; // another numeric value, if needed

        public float FloatValue;

        /// <summary>
        /// Set by SkillLogic to the slot of the trigger currently running, so per-skill state can
        /// be kept apart when one unit has several skills.
        /// </summary>
        public int SpaceId; // slot for storing stuff in skill table

        public bool Interrupting;

        public int EffectTarget;

        public List<int> EffectTargets = new List<int>();

        public EntityManager Manager;

        public IRunContext RunContext;

        public ComponentLookup Lookup;

        readonly SkillContextCache cache;

        public SkillContext(SkillContextCache cache)
        {
            this.cache = cache;
        }

        public void Dispose()
        {
            // Returns this instance to the pool; the context must not be used after Dispose, since
            // the next GetSkillContext may hand it to another event.
            cache.ReleaseSkillContext(this);
        }

        public override string ToString()
        {
            // Lookup is only set when the cache creates the context, so ToString needs a
            // cache-created instance.
            return string.Format("SkillEvent (event={0}, source={1}, target={2}, skill:{3}", 
                SkillEvent, 
                Lookup.GetDescOfEntity(Source), 
                Lookup.GetDescOfEntity(Target), 
                SpaceId);
        }

    }
}
