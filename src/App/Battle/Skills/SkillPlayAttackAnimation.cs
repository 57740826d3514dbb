/*
 * Switches the skill's source, not its targets, to the attacking animation state through the
 * lookup's animation component.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class SkillPlayAttackAnimation : BaseAction
    {
        public SkillPlayAttackAnimation() { }

        public override void Execute(SkillContext context)
        {
            context.Lookup.Animation.StartStateTransition(context.Source, AnimationStates.ToAttacking);
        }
    }
}
