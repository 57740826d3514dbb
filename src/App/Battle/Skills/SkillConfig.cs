/*
 * Small skill building blocks. Actions log a marker or raise perk-button added and removed events
 * for the skill's source entity. Conditions test whether the source's current target is within its
 * range, or compare a per-entity skill counter against a value. KnownSetup bundles a skill event
 * with its trigger and the effect ids it uses.
 */
using System;
using System.Collections.Generic;
using Lib.ECS;

namespace App.Battle.Skills
{
    public class SkillDebugBreak : BaseAction
    {
        public SkillDebugBreak()
        {
        }

        public override void Execute(SkillContext context)
        {
            Console.WriteLine("debug");
        }
    }

    public class SkillInitPerkButton : BaseAction
    {
        public string IconName;

        public SkillInitPerkButton()
        {
        }

        public override void Execute(SkillContext context)
        {
            context.Lookup.Logic.Events.PerkButtonAdded(context.Source, IconName);
        }
    }

    public class SkillRemovePerkButton : BaseAction
    {
        public SkillRemovePerkButton()
        {
        }

        public override void Execute(SkillContext context)
        {
            context.Lookup.Logic.Events.PerkButtonRemoved(context.Source);
        }
    }

    public class ConditionCurrentTargetInRange : BaseCondition
	{
        public ConditionCurrentTargetInRange()
        {
        }

        public override bool Check(SkillContext context)
		{
            // Without a Target component there is nothing to measure, so the condition fails.
            // Positions are single numbers and distance is their absolute difference: positions 3
            // and 7.5 give 4.5, which passes a range of 5 because the bound is inclusive.
            if(context.Manager.EntityHas(context.Source, context.Lookup.Target.Id))
            { 
                var tgt = context.Lookup.Target[context.Source];
                var posTgt = context.Lookup.Position[tgt];
                var posSelf = context.Lookup.Position[context.Source];
                var distance = Math.Abs(posTgt - posSelf);
                var range = context.Lookup.Stats[context.Source].Range;
                return distance <= range;
            }
            return false;
        }
    }

    public class ConditionIfCounter : BaseCondition
	{
        public int Value;
        public NumericOperators Operator;

        public ConditionIfCounter()
        {
        }

        public override bool Check(SkillContext context)
        {
            var entityId = this.SelectEntity(context);
            // The counter is read for the entity chosen by the base class's SelectEntity and for
            // the context's SpaceId.
            int counter = context.Lookup.ActiveSkill.GetCounter(entityId, context.SpaceId);
            switch (Operator)
            {
                case NumericOperators.Lesser:
                    return counter < Value;
                case NumericOperators.LesserOrEqual:
                    return counter <= Value;
                case NumericOperators.Equal:
                    return counter == Value;
                case NumericOperators.GreaterOrEqual:
                    return counter >= Value;
                case NumericOperators.Greater:
                    return counter > Value;
                // Any operator value not listed makes the condition fail.
                default:
                    return false;
            }
        }
    }

    public class KnownSetup
    {
        public SkillEvents SkillEvent;
        public List<SkillTrigger> Triggers;
        public List<string> UsedEffectIds;
        public KnownSetup(SkillEvents skillEvent, SkillTrigger triggers, List<string> usedEffectIds = null)
        {
            SkillEvent = skillEvent;
            Triggers = new List<SkillTrigger>() { triggers };
            // A null list becomes an empty one, so callers can iterate UsedEffectIds without a
            // null check.
            UsedEffectIds = usedEffectIds ?? new List<string>();
        }
    }
}
