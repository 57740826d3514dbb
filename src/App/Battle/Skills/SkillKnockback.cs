/*
 * Starts a knockback of a fixed distance on each effect target, unless the target is already being
 * knocked back, is a Character, is strongly unstoppable or has the "#Unmovable" perk.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class SkillKnockback : BaseAction
    {
        readonly float distance;

        public SkillKnockback(float distance)
        {
            this.distance = distance;
        }

        public override void Execute(SkillContext context)
        {
            if (context.EffectTarget != -1)
            {
                CreateKnockback(context.EffectTarget, context);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    CreateKnockback(context.EffectTargets[i], context);
                }
            }
        }

        void CreateKnockback(int entity, SkillContext context)
        {
            // An active knockback is left as it is rather than restarted.
            if (context.Manager.EntityHas(entity, context.Lookup.Knockback.Id))
            {
                return;
            }
            if (context.Manager.EntityHas(entity, context.Lookup.Character.Id))
            {
                return;
            }

            // Unstoppable blocks knockback only from power 0.5 up; a target with power 0.4 still
            // gets pushed.
            if (context.Manager.EntityHas(entity, context.Lookup.StatusUnstoppable.Id) && context.Lookup.StatusUnstoppable[entity].Power >= 0.5f)
            {
                return;
            }
            
            if (context.Lookup.Stats[entity].Perks.Contains("#Unmovable"))
            {
                return;
            }

            // The remaining distance starts at the full distance, and the start time is the run's
            // current total time.
            context.Lookup.Knockback.AddComponent(
                entity,
                new KnockbackComponentList.KnockbackInfo
                {
                    Distance = distance,
                    RemainingDistance = distance,
                    StartTime = context.RunContext.TotalTime,
                }
                );

            // A moving target stops walking and switches to the idle animation, so its movement
            // does not run alongside the knockback.
            if (context.Manager.EntityHas(entity, context.Lookup.Moving.Id))
            {
                context.Lookup.Moving.RemoveComponent(entity);
                context.Lookup.Animation.StartStateTransition(entity, AnimationStates.ToIdle);
            }
        }
    }
}
