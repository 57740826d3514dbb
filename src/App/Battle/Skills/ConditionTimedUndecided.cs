/*
 * Passes when the ActiveSkill timing state reports the selected entity's entry for this skill
 * space as undecided.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionTimedUndecided : BaseCondition
    {
        public ConditionTimedUndecided()
        {
        }

        public override bool Check(SkillContext context)
        {
            int entity = SelectEntity(context);

            return context.Lookup.ActiveSkill.IsUndecided(entity, context.SpaceId);
        }
    }
}
