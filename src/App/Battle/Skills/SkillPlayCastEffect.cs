/*
 * Sends the named cast effect through the forwarder, either as a single-target cast or as an area
 * cast over all effect targets.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using App.Battle.Processors;

namespace App.Battle.Skills
{
    public class SkillPlayCastEffect : BaseAction
    {
        readonly string effectName;
        readonly IEffectEventForwarder forwarder;

        public SkillPlayCastEffect(string effectName, IEffectEventForwarder forwarder)
        {
            this.effectName = effectName;
            this.forwarder = forwarder;
        }

        public override void Execute(SkillContext context)
        {
            if (context.EffectTarget != -1)
            {
                forwarder.BroadcastUnitCast(effectName, context.Source, context.EffectTarget);
            }
            else
            {
                // The area broadcast receives the whole EffectTargets list, even when it is empty.
                forwarder.BroadcastUnitAoECast(effectName, context.Source, context.EffectTargets);
            }
        }
    }
}
