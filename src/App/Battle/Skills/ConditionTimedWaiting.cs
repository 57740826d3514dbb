/*
 * Passes when the ActiveSkill timing state reports the selected entity's entry for this skill
 * space as waiting.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionTimedWaiting : BaseCondition
    {
        public ConditionTimedWaiting()
        {
        }

        public override bool Check(SkillContext context)
        {
            int entity = SelectEntity(context);

            return context.Lookup.ActiveSkill.IsWaiting(entity, context.SpaceId);
        }
    }
}
