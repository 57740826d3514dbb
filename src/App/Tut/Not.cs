/*
 * Tutorial condition that inverts a wrapped condition, evaluated afresh on each check.
 */
namespace App.Tut
{
    public class Not : Condition
    {
        private readonly Condition condition;

        public Not(Condition condition)
        {
            this.condition = condition;
        }

        public override bool IsFulfilled()
        {
            return !condition.IsFulfilled();
        }
    }
}
