/*
 * Passes once every Limit checks, keeping its count per selected entity and skill space in the
 * ActiveSkill store; the count is written back on every call.
 */
using UnityEngine;

namespace App.Battle.Skills
{
    public class ConditionCounter : BaseCondition
    {
        public int Limit;
        public bool Repeat;
        public bool StayEnabled;


        public override bool Check(SkillContext context)
        {
            var tgt = SelectEntity(context);
            var counter = context.Lookup.ActiveSkill.GetCounter(tgt, context.SpaceId);
            var isLimitReached = false;

            // With Limit 3 and Repeat set, counts go 0 to 1, then 1 to 2, then the third call sees
            // 2, passes and resets to 0.
            if (counter == Limit - 1)
            {
                isLimitReached = true;
                if (!StayEnabled)
                {
                    // Without Repeat the count jumps to Limit, past Limit - 1, so later calls only
                    // increment and it does not pass again; StayEnabled instead leaves it at Limit
                    // - 1 so every later call passes.
                    counter = Repeat ? 0 : Limit;
                }
            }
            else
            {
                counter = counter + 1;
            }

            context.Lookup.ActiveSkill.SetCounter(tgt, context.SpaceId, counter);

            return isLimitReached;
        }
    }
}
