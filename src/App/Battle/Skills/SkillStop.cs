/*
 * Stops every effect target that is moving by removing its Moving component; targets that are not
 * moving are left alone.
 */
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class SkillStop : BaseAction
    {
        public SkillStop() { }

        public override void Execute(SkillContext context)
        {
            if (context.EffectTarget != -1)
            {
                Stop(context.EffectTarget, context);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    Stop(context.EffectTargets[i], context);
                }
            }
        }

        void Stop(int entity, SkillContext context)
        {
            // Only movement is removed; unlike knockback, no animation transition is started here.
            if (context.Manager.EntityHas(entity, context.Lookup.Moving.Id))
            {
                context.Lookup.Moving.RemoveComponent(entity);
            }
        }

    }
}
