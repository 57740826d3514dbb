/*
 * Replaces context.Target with whatever the target memory reports as blocking a projectile from
 * the source toward the current target, given the source's team; later actions use the replaced
 * target.
 */
namespace App.Battle.Skills
{
    public class SkillProjectileBlockerCheck : BaseAction
    {
        readonly ITargetMemory targetMemory;

        public SkillProjectileBlockerCheck(ITargetMemory targetMemory)
        {
            this.targetMemory = targetMemory;
        }

        public override void Execute(SkillContext context)
        {
            context.Target = targetMemory.DetectProjectileBlocker(context.Lookup.Team[context.Source], context.Source, context.Target);
        }
    }

}
