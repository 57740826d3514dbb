/*
 * Builds a text description of the current effect targets from the lookup's entity descriptions;
 * the message is set at construction.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Linq;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class SkillLog : BaseAction
    {
        readonly string message;

        public SkillLog(string message)
        {
            this.message = message;
        }

        public override void Execute(SkillContext context)
        {
            var targetInfo = "";
            // A single EffectTarget takes priority; otherwise each list entry is described and
            // joined with ", ", so descriptions A and B give "A, B" and an empty list gives an
            // empty string.
            if (context.EffectTarget != -1)
            {
                targetInfo = context.Lookup.GetDescOfEntity(context.EffectTarget);
            }
            else
            {
                var info = context.EffectTargets.Select(x => context.Lookup.GetDescOfEntity(x)).ToArray();
                targetInfo = string.Join(", ", info);
            }
        }
    }
}
