/*
 * Hands the selected entity, the entity manager and the lookup to Filter and returns whatever its
 * Passes reports; Filter must be set.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionUseFilter : BaseCondition
    {
        public FilterCondition Filter;
        public ConditionUseFilter() { }

        public override bool Check(SkillContext context)
        {
            var entity = SelectEntity(context);
            return Filter.Passes(entity, context.Manager, context.Lookup);
        }
    }
}
