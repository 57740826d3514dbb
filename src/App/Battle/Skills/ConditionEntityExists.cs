/*
 * Passes when SelectEntity finds an entity, that is, returns anything other than -1; no component
 * is checked.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionEntityExists : BaseCondition
    {
        public ConditionEntityExists()
        {
        }

        public override bool Check(SkillContext context)
        {
            var tgt = SelectEntity(context);
            return tgt != -1;
        }
    }
}
