/*
 * Passes when the selected entity's current health is at or below HealthLevel as a fraction of its
 * Stats maximum.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionHealthLevel : BaseCondition
    {
        public float HealthLevel;

        public override bool Check(SkillContext context)
        {
            var tgt = SelectEntity(context);
            // The float cast makes this a float division; e.g. 30 of 120 gives 0.25, which passes
            // with HealthLevel 0.3.
            return context.Manager.EntityHas(tgt, context.Lookup.Health.Id | context.Lookup.Stats.Id) && (float) context.Lookup.Health[tgt] / context.Lookup.Stats[tgt].Health <= HealthLevel;
        }
    }
}
