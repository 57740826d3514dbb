/*
 * Tutorial condition applying every property rule to the user object; all must pass.
 */
using System.Collections.Generic;
using App.Usr;
using App.Usr.Data;

namespace App.Tut
{
    public class UserCondition : Condition
    {
        IUser user;
        public List<PropertyCondition> PropertyConds;

        public UserCondition(IUser user)
        {
            this.user = user;
            PropertyConds = new List<PropertyCondition>();
        }
        
        public override bool IsFulfilled()
        {
            // T is inferred as IUser, so properties are looked up on that interface; an empty list
            // passes.
            return PropertyConds.TrueForAll(x => x.IsFulfilled(user));
        }
    }
}
