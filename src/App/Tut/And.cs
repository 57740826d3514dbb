/*
 * Tutorial condition that holds only while both wrapped conditions hold at the moment of the
 * check.
 */
using UnityEngine;

namespace App.Tut
{
    public class And : Condition
    {
        private readonly Condition condition1;
        private readonly Condition condition2;

        public And(Condition condition1, Condition condition2)
        {
            this.condition1 = condition1;
            this.condition2 = condition2;
        }

        public override bool IsFulfilled()
        {
            // Short-circuit evaluation: condition2 is not asked when condition1 returns false.
            return condition1.IsFulfilled() && condition2.IsFulfilled();
        }
    }
}
