/*
 * Schedules the source's trigger for this skill space at its AttackTiming after the current total
 * time, e.g. 100 plus 30 gives 130.
 */
using App.Battle.Processors;
using System.Linq;

namespace App.Battle.Skills
{
    public class SkillScheduleTrigger : BaseAction
    {
        public SkillScheduleTrigger() { }

        public override void Execute(SkillContext context)
        {
            var src = context.Source;
            var tickTime = context.RunContext.TotalTime + context.Lookup.Stats[src].AttackTiming;
            context.Lookup.ActiveSkill.ScheduleTrigger(src, context.SpaceId, tickTime);
        }
    }
}
