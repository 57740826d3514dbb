/*
 * Only raises the Interrupting flag on the shared skill context for whatever reads it later.
 */
namespace App.Battle.Skills
{
    public class SkillInterrupt : BaseAction
    {
        public SkillInterrupt() { }

        public override void Execute(SkillContext context)
        {
            context.Interrupting = true;
        }
    }
}
