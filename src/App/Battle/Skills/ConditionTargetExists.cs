/*
 * Passes when the context's Target is set, that is, not -1; it ignores SelectEntity and the effect
 * targets.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionTargetExists : BaseCondition
    {
        public ConditionTargetExists()
        {
        }

        public override bool Check(SkillContext context)
        {
            return context.Target != -1;
        }
    }
}
