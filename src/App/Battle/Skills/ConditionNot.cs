/*
 * Inverts Cond's result; Cond's own side effects still happen on every check.
 */
using UnityEngine;

namespace App.Battle.Skills
{
    public class ConditionNot : BaseCondition
    {
        public BaseCondition Cond;

        public override bool Check(SkillContext context)
        {
            return !Cond.Check(context);
        }
    }
}
