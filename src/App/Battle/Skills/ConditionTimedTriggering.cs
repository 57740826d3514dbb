/*
 * Passes when the ActiveSkill timing state reports the selected entity's entry for this skill
 * space as triggering.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionTimedTriggering : BaseCondition
    {
        public ConditionTimedTriggering()
        {
        }

        public override bool Check(SkillContext context)
        {
            int entity = SelectEntity(context);

            return context.Lookup.ActiveSkill.IsTriggering(entity, context.SpaceId);
        }
    }
}
