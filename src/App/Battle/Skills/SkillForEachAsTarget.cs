/*
 * Runs the Sub actions once per effect target, with that target placed in context.Target for the
 * duration of the run.
 */
using System.Collections.Generic;

namespace App.Battle.Skills
{
    public class SkillForEachAsTarget : BaseAction
    {
        public List<BaseAction> Sub;

        public override void Execute(SkillContext context)
        {
            // The original target is saved so actions after this one see it again.
            var t = context.Target;

            if (context.EffectTarget != -1)
            {
                Do(context.EffectTarget, context);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    Do(context.EffectTargets[i], context);
                }
            }

            context.Target = t;
        }

        void Do(int entity, SkillContext context)
        {
            // Sub actions run in list order on the shared context, so any change they make besides
            // Target carries over to the next entity.
            context.Target = entity;
            for (var i = 0; i < Sub.Count; i++)
            {
                Sub[i].Execute(context);
            }
        }
    }
}
