/*
 * Stores the single EffectTarget as the source's Target component; the EffectTargets list is
 * ignored.
 */
namespace App.Battle.Skills
{
    public class SkillSetEntityTarget : BaseAction
    {
        public SkillSetEntityTarget() { }

        public override void Execute(SkillContext context)
        {
            context.Lookup.Target.AddComponent(context.Source, context.EffectTarget);
        }
    }
}
