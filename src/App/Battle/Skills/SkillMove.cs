/*
 * Starts each effect target walking toward the opposing side at its Stats speed, optionally
 * switching it to the running animation.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using App.Battle.Components;
using UnityEngine;

namespace App.Battle.Skills
{
    public class SkillMove : BaseAction
    {
        public bool Anim;

        public override void Execute(SkillContext context)
        {
            if (context.EffectTarget != -1)
            {
                Move(context.EffectTarget, context);
            }
            else
            {
                for (int i = 0; i < context.EffectTargets.Count; i++)
                {
                    Move(context.EffectTargets[i], context);
                }
            }
        }

        void Move(int entity, SkillContext context)
        {
            // A target that already moves keeps its current movement, and no animation change is
            // made for it.
            if (!context.Manager.EntityHas(entity, context.Lookup.Moving.Id))
            {
                // Player units get positive speed toward 1000; any other team gets negated speed
                // and -1000, so an enemy with speed 2 moves at -2.
                context.Lookup.Moving.AddComponent(
                    entity,
                    new MovingComponentList.Movement
                        {
                            Speed = context.Lookup.Team[entity] == CombatSide.Player ? context.Lookup.Stats[entity].Speed : -context.Lookup.Stats[entity].Speed,
                            Destination = context.Lookup.Team[entity] == CombatSide.Player ? 1000f : -1000f,
                        }
                    );

                // Anim applies only to targets whose movement was just created.
                if (Anim)
                {
                    context.Lookup.Animation.StartStateTransition(entity, AnimationStates.ToRunning);
                }
            }
        }
    }
}
