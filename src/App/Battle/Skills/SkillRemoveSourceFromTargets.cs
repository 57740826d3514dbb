/*
 * An action that drops the event's source from the effect targets and clears EffectTarget when it
 * points at the source.
 */
namespace App.Battle.Skills
{
    public class SkillRemoveSourceFromTargets : BaseAction
    {
        public override void Execute(SkillContext context)
        {
            context.EffectTargets.Remove(context.Source);
            if (context.EffectTarget == context.Source)
            {
                context.EffectTarget = -1;
            }
        }
    }

}
