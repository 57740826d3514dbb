/*
 * Asks the ActiveSkill timing state whether the scheduled time for the selected entity and this
 * skill space has arrived, given the run's current total time.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionTimedIsTime : BaseCondition
    {
        public ConditionTimedIsTime()
        {
        }

        public override bool Check(SkillContext context)
        {
            int entity = SelectEntity(context);

            return context.Lookup.ActiveSkill.IsTime(entity, context.SpaceId, context.RunContext.TotalTime);
        }
    }
}
