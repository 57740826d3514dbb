/*
 * Treats an entity as a unit when it exists and has Stats and Health, queried together by OR-ing
 * their ids.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionIsUnit : BaseCondition
    {
        public override bool Check(SkillContext context)
        {
            var tgt = SelectEntity(context);
            // -1 is rejected first, so EntityHas is not asked about a missing entity.
            return tgt != -1 && context.Manager.EntityHas(tgt, context.Lookup.Stats.Id | context.Lookup.Health.Id);
        }
    }
}
