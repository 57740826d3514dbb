/*
 * Tutorial condition that holds when the user's data utilities report the stored requirement as
 * met for the given user.
 */
using App.Db;
using App.Usr;
using UnityEngine;

namespace App.Tut
{
    public class BuildingUnlockCondition : Condition
    {
        Requirement requirement;
        IUser user;

        public BuildingUnlockCondition(Requirement req,IUser user)
        {
           requirement = req;
            this.user = user;
        }

        public override bool IsFulfilled()
        {
            // Re-evaluated on each call, so the result follows the user's current state.
            return user.Data.Utils.FulFillRequirements(requirement, user);
        }

    }
}
