/*
 * Removes Status from each effect target through the status manager.
 */
using System.Linq;
using App.Battle.Components;
using UnityEngine;

namespace App.Battle.Skills
{
    public class SkillRemoveStatus : BaseAction
    {
        public UnitStatuses Status;

        public SkillRemoveStatus() { }

        public override void Execute(SkillContext context)
        {
            // A single EffectTarget wins over the list; the list is used only when EffectTarget is
            // -1.
            if (context.EffectTarget != -1)
            {
                RemoveStatus(context.EffectTarget, context);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    RemoveStatus(context.EffectTargets[i], context);
                }
            }
        }

        /// <summary>
        /// Virtual so subclasses can change how a single entity loses the status while keeping the
        /// target iteration.
        /// </summary>
        protected virtual void RemoveStatus(int entity, SkillContext context)
        {
            context.Lookup.StatusManager.RemoveStatus(entity, Status);
        }

    }
}
