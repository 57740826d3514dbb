/*
 * Runs the True or the False action list depending on one Condition check, skipping a branch whose
 * list is null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Battle.Skills
{
    public class SkillIf : BaseAction
    {
        public BaseCondition Condition;
        public List<BaseAction> True;
        public List<BaseAction> False;

        public override void Execute(SkillContext context)
        {
            // The condition is checked once per Execute, which matters for conditions with side
            // effects such as counters or random draws.
            if (Condition.Check(context))
            {
                if (True != null)
                {
                    // Actions run in order on the same context, so later ones see changes made by
                    // earlier ones.
                    for (var i = 0; i < True.Count; i++)
                    {
                        True[i].Execute(context);
                    }
                }
            }
            else
            {
                if (False != null)
                {
                    for (var i = 0; i < False.Count; i++)
                    {
                        False[i].Execute(context);
                    }
                }
            }
        }
    }
}
