/*
 * Passes when the selected entity has the component or status identified by StatusId, which is
 * passed straight to EntityHas.
 */
namespace App.Battle.Skills
{
    public class ConditionStatusMatch : BaseCondition
    {
        public long StatusId;

        public override bool Check(SkillContext context)
        {
            var tgt = SelectEntity(context);
            return context.Manager.EntityHas(tgt, StatusId);
        }
    }
}
