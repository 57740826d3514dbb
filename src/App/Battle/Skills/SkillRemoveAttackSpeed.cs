/*
 * Lowers attack speed by the amount ValueFGetter gives, on every effect target, through the Time
 * component.
 */
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class SkillRemoveAttackSpeed : BaseFloatAction
    {
        public SkillRemoveAttackSpeed() { }

        public override void Execute(SkillContext context)
        {
            // The amount is evaluated once, so all targets lose the same value even if the getter
            // depends on the context.
            var delta = ValueFGetter(context);

            if (context.EffectTarget != -1)
            {
                context.Lookup.Time.DecreaseAttackBy(context.EffectTarget, delta);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    context.Lookup.Time.DecreaseAttackBy(context.EffectTargets[i], delta);
                }
            }
        }
    }
}
