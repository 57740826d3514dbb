/*
 * Condition that passes every check without reading the context, so any action gated by it always
 * runs.
 */
using UnityEngine;

namespace App.Battle.Skills
{
    public class ConditionAlways : BaseCondition
    {
        public ConditionAlways()
        {
        }

        public override bool Check(SkillContext context)
        {
            return true;
        }
    }
}
