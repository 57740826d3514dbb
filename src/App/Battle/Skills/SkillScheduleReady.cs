/*
 * Schedules the source's ready time for this skill space at a random offset, drawn between MinTime
 * and MaxTime, from the current total time.
 */
using App.Battle.Processors;
using System.Linq;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class SkillScheduleReady : BaseAction
    {
        public int MinTime;
        public int MaxTime;
        public BattleRandom Rng;

        public SkillScheduleReady() { }

        public override void Execute(SkillContext context)
        {
            var src = context.Source;
            var rand = Rng.Next(MinTime, MaxTime);
            // E.g. a total time of 100 and a draw of 25 give tick 125.
            var tickTime = context.RunContext.TotalTime + rand;
            context.Lookup.ActiveSkill.ScheduleReady(src, context.SpaceId, tickTime);
        }
    }
}
