/*
 * Copies each effect target's logic position to its visual position, scaled by the logic's
 * LogicToVisualScale.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using App.Battle.Components;

using UnityEngine;

namespace App.Battle.Skills
{
    public class SkillUpdateVisualPos : BaseAction
    {
        public SkillUpdateVisualPos() { }

        public override void Execute(SkillContext context)
        {
            if (context.EffectTarget != -1)
            {
                Update(context.EffectTarget, context);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    Update(context.EffectTargets[i], context);
                }
            }
        }

        void Update(int entity, SkillContext context)
        {
            // E.g. a scale of 0.5 and a logic position of 10 give a visual position of 5; the
            // current position is read, so moves by earlier actions show up.
            context.Lookup.Visual[entity].Position = context.Lookup.Logic.LogicToVisualScale * context.Lookup.Position[entity];
        }
    }
}
