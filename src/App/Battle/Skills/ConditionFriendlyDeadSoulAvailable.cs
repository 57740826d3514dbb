/*
 * Asks the death recorder whether a soul is available for the team of the selected entity; that
 * entity's team, not the source's, picks the side.
 */
namespace App.Battle.Skills
{
    public class ConditionFriendlyDeadSoulAvailable : BaseCondition
    {
        public ConditionFriendlyDeadSoulAvailable() { }

        public override bool Check(SkillContext context)
        {
            var tgt = SelectEntity(context);

            return context.Lookup.DeathRecorder.IsSoulAvailable(context.Lookup.Team[tgt]);
        }
    }
}
