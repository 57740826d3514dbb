/*
 * Passes when the skill has an effect target, either a single EffectTarget or a non-empty
 * EffectTargets list; context.Target is not consulted.
 */
namespace App.Battle.Skills
{
    public class ConditionSkillTargetExists : BaseCondition
    {
        public ConditionSkillTargetExists()
        {
        }

        public override bool Check(SkillContext context)
        {
            return context.EffectTarget != -1 || context.EffectTargets.Count > 0;
        }
    }
}
