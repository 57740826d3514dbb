/*
 * Tutorial condition that holds when any card the user owns has at least the given level.
 */
using App.Usr;
using App.Usr.Data;

namespace App.Tut
{
    public class MinionLevelCondition : Condition
    {
        IUser user;
        int minionLevel;

        public MinionLevelCondition(IUser user, int minionLevel)
        {
            this.minionLevel = minionLevel;
            this.user = user;
        }

        public override bool IsFulfilled()
        {
            // Stops at the first qualifying card; a user without cards gives false.
            foreach (var card in user.Cards)
            {
                if (card.Value.Level >= minionLevel)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
