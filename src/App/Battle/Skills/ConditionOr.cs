/*
 * Passes if either condition passes; Cond2 is evaluated only when Cond1 fails, so its side effects
 * may not happen.
 */
using UnityEngine;

namespace App.Battle.Skills
{
    public class ConditionOr : BaseCondition
    {
        public BaseCondition Cond1;
        public BaseCondition Cond2;

        public override bool Check(SkillContext context)
        {
            return Cond1.Check(context) || Cond2.Check(context);
        }
    }
}
