/*
 * Base type for tutorial checks, each answering IsFulfilled on demand.
 */
namespace App.Tut
{
    public abstract class Condition
    {
        public abstract bool IsFulfilled();
    }
}
