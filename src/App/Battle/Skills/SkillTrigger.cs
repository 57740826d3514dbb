/*
 * Pairs a condition with a list of actions. Execute runs every action in list order on the shared
 * context, but only when the condition passes, and Source picks which side of an event the trigger
 * reacts to.
 */
using System.Linq;

namespace App.Battle.Skills
{
    public class SkillTrigger
    {
        public bool Source;

        public BaseCondition Condition;

        public System.Collections.Generic.List<BaseAction> Effects;

        public void Execute(SkillContext context)
        {
            if (Condition.Check(context))
            {
                for (var i = 0; i < Effects.Count; ++i)
                {
                    Effects[i].Execute(context);
                }
            }
        }

        public override string ToString()
        {
            return "SkillTrigger: Condition:" + Condition.ToString() + "; " + string.Join(", ", Effects.Select(x => x.ToString()).ToArray());
        }
    }
}
