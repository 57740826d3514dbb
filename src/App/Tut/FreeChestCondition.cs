/*
 * Tutorial condition that holds when none of the user's timed locks has effect type "FreeChest";
 * any such lock makes it false.
 */
using App.Usr;
using App.Usr.Data;

namespace App.Tut
{
    public class FreeChestCondition : Condition
    {
        IUser user;

        public FreeChestCondition(IUser user)
        {
            this.user = user;
        }
        public override bool IsFulfilled()
        {
            var effect = user.TimedLocks.Find((x) => x.EffectType.Equals("FreeChest"));
            return effect == null;
        }
    }
}
