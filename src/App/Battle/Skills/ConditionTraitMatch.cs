/*
 * Passes when the selected entity has Stats and its trait mask contains every bit set in
 * TraitMask.
 */
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class ConditionTraitMatch : BaseCondition
    {
        public int TraitMask;

        public override bool Check(SkillContext context)
        {
            int tgt = SelectEntity(context);

            // With TraitMask 0b0101, a mask of 0b0111 passes and 0b0110 fails; TraitMask 0 passes
            // any entity with Stats.
            return context.Manager.EntityHas(tgt, context.Lookup.Stats.Id) && ((context.Lookup.Stats[tgt].TraitMask & TraitMask) == TraitMask);
        }

    }
}
