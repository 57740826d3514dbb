/*
 * Passes when the selected entity carries the Projectile component, as reported by the entity
 * manager's EntityHas.
 */
using UnityEngine;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionIsProjectile : BaseCondition
    {
        public override bool Check(SkillContext context)
        {
            var tgt = SelectEntity(context);
            return context.Manager.EntityHas(tgt, context.Lookup.Projectile.Id);
        }
    }
}
