/*
 * Tutorial condition that holds while the user's stamina currency value is below staminaCnt.
 */
using App.Usr;
using App.Usr.Data;

namespace App.Tut
{
    public class StaminaRefreshCondition : Condition
    {
        IUser user;
        int staminaCnt;

        public StaminaRefreshCondition(IUser user,int staminaCnt)
        {
            this.user = user;
            this.staminaCnt = staminaCnt;
        }
        public override bool IsFulfilled()
        {
            // Strict comparison: with staminaCnt 5, value 4 passes and 5 fails.
            if(user.Stamina.Currency.Value<staminaCnt)
            {
                return true;
            }

            return false;
        }
    }
}
