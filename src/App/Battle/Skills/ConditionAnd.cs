/*
 * Combines two conditions; Cond2 is evaluated only when Cond1 passes, so side effects in Cond2,
 * such as counter updates, are skipped otherwise.
 */
using UnityEngine;

namespace App.Battle.Skills
{
    public class ConditionAnd : BaseCondition
    {
        public BaseCondition Cond1;
        public BaseCondition Cond2;

        public override bool Check(SkillContext context)
        {
            return Cond1.Check(context) && Cond2.Check(context);
        }
    }
}
