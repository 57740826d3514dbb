/*
 * Passes when the selected entity has the Unstoppable status with power at least rankRequired,
 * which is fixed at construction.
 */
namespace App.Battle.Skills
{
    public class ConditionUnstoppable : BaseCondition
    {
        private readonly float rankRequired;

        public ConditionUnstoppable(float rankRequired)
        {
            this.rankRequired = rankRequired;
        }

        public override bool Check(SkillContext context)
        {
            var entity = SelectEntity(context);
            // Entities without the status fail before its power is read; rankRequired 0.5 accepts
            // power 0.5 and rejects 0.4.
            return context.Manager.EntityHas(entity, context.Lookup.StatusUnstoppable.Id) && context.Lookup.StatusUnstoppable[entity].Power >= rankRequired;
        }
    }
}
