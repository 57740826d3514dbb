/*
 * Adds energyDelta to, or removes it from, a side's charge once per effect target, crediting the
 * side that currently controls each target.
 */
using UnityEngine;
using App.Battle.Components;
using App.Battle.Processors;

namespace App.Battle.Skills
{
    public class SkillEnergyChange : BaseIntAction
    {
        readonly int energyDelta;

        public SkillEnergyChange(int energyDelta)
        {
            this.energyDelta = energyDelta;
        }

        public override void Execute(SkillContext context)
        {
            if (context.EffectTarget != -1)
            {
                ChangeEnergy(context, context.EffectTarget);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    ChangeEnergy(context, context.EffectTargets[i]);
                }
            }
        }

        void ChangeEnergy(SkillContext context, int entity)
        {
            var lookup = context.Lookup;

            // A mind-controlled entity counts for the flipped side, so the change goes to whoever
            // controls it rather than to its own team.
            var side = context.Manager.EntityHas(entity, lookup.StatusMindControl.Id) ? Tools.FlipSide(lookup.Team[entity]) : lookup.Team[entity];
            // Charge is held on the side's logic entity, PlayerId or EnemyId; any side other than
            // Player maps to EnemyId.
            var id = side == CombatSide.Player ? lookup.Logic.PlayerId : lookup.Logic.EnemyId;
            
            // Negative deltas are negated before the call, so -5 reduces charge by 5; a delta of 0
            // takes the reduce path with amount 0.
            if (energyDelta > 0)
            {
                lookup.Charging.IncChargeByAmount(id, energyDelta);
            }
            else
            {
                lookup.Charging.ReduceChargeByAmount(id, -energyDelta);
            }
        }
    }
}
