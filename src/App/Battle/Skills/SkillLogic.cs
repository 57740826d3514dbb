/*
 * Runs the skill triggers of the entities named in a SkillContext. Evaluate first runs the source
 * entity's triggers that are flagged as source, then the target entity's triggers flagged as
 * target, each taken from that entity's Stats skill table for the context's event.
 */
using Dbg;
using Lib.ECS;

namespace App.Battle.Skills
{
    public class SkillLogic
    {
        public SkillLogic(SkillContextCache cache)
        {
            this.Cache = cache;
            this.log = Logging.Get("skills");
        }

        public SkillContextCache Cache { get; private set; }

        Dbg.BaseLog log;

        void RunTriggers(int entity, SkillContext context, bool source)
        {
            System.Collections.Generic.List<SkillTable.SlotTrigger> triggers;
            // Entities without a Stats component, or with no triggers for this event, are skipped
            // silently.
            if (context.Manager.EntityHas(entity, context.Lookup.Stats.Id) && context.Lookup.Stats[entity].Skills.Triggers.TryGetValue(context.SkillEvent, out triggers))
            {
                for (var i = 0; i < triggers.Count; ++i)
                {
                    if (triggers[i].Trigger.Source == source)
                    {
                        try
                        {
                            // Triggers are shared objects, so the current slot id is written into
                            // the context before each one runs.
                            context.SpaceId = triggers[i].SlotId;
                            triggers[i].Trigger.Execute(context);
                        }
                        catch (System.Exception ex)
                        {
                            this.log.Error(ex + " during skill evaluation:");
                            // Rethrowing stops the remaining triggers, and if it happens on the
                            // source side the target side is skipped too.
                            throw;
                        }

                    }
                }
            }
        }

        public void Evaluate(SkillContext context)
        {
            if (context.Source != -1)
            {
                this.RunTriggers(context.Source, context, true);
            }
            if (context.Target != -1)
            {
                this.RunTriggers(context.Target, context, false);
            }
        }
    }
}
