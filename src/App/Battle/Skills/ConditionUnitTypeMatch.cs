/*
 * Passes when the selected entity has Stats and its unit type equals Type exactly; entities
 * without Stats fail before the type is read.
 */
using System;
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionUnitTypeMatch : BaseCondition
    {
        public UnitTypes Type;

        public override bool Check(SkillContext context)
        {
            var tgt = SelectEntity(context);
            return context.Manager.EntityHas(tgt, context.Lookup.Stats.Id) && context.Lookup.Stats[tgt].UnitType == Type;
        }

    }
}
