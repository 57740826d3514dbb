/*
 * Checks whether a target lies within the source's Stats range plus ExtraRange, measuring along
 * the single position axis the battle uses.
 */
using System;
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionTargetInRange : BaseCondition
    {
        public float ExtraRange;

        public ITargetMemory TargetMemory;
        public bool Any;

        public ConditionTargetInRange()
        {
        }

        public override bool Check(SkillContext context)
        {
            float distance;
            // With Any, the nearest target position the target memory gives for the source's team
            // and position is used instead of context.Target.
            if (Any)
            {
                distance = TargetMemory.NearestTargetPosFor(context.Lookup.Team[context.Source], context.Lookup.Position[context.Source], true);
            }
            else
            {
                distance = context.Lookup.Position[context.Target];
            }

            var dist = Math.Abs(distance - context.Lookup.Position[context.Source]);
            // Strict comparison: a source at 10 with Range 5 and ExtraRange 1 accepts a target at
            // 15.9 but not one at 16.
            if (dist < context.Lookup.Stats[context.Source].Range + ExtraRange)
            {
                return true;
            }

            return false;
        }
    }
}
