/*
 * Tests whether an entity's Stats perk list contains Perk; with Any set it tests the skill's
 * effect targets instead of the selected entity.
 */
using System;
using UnityEngine;

namespace App.Battle.Skills
{
    public class ConditionHasPerk : BaseCondition
    {
        public string Perk;
        public bool Any;

        public override bool Check(SkillContext context)
        {
            if (Any)
            {
                // A single EffectTarget takes priority; the list is read only when it is -1.
                if (context.EffectTarget != -1)
                {
                    return Check(context.EffectTarget, context);
                }
                else
                {
                    // Passes if at least one effect target has the perk; the loop checks all of
                    // them without stopping early, and an empty list gives false.
                    var res = false;
                    for (var i = 0; i < context.EffectTargets.Count; i++)
                    {
                        res |= Check(context.EffectTargets[i], context);
                    }

                    return res;
                }
            }
            else
            {
                var tgt = SelectEntity(context);
                return Check(tgt, context);
            }
        }

        /// <summary>
        /// Entities without a Stats component fail before their perks are read.
        /// </summary>
        private bool Check(int entity, SkillContext context)
        {
            return context.Manager.EntityHas(entity, context.Lookup.Stats.Id) &&
                   context.Lookup.Stats[entity].Perks.Contains(Perk);
        }
    }
}
