/*
 * Tutorial condition that holds when the user owns strictly more cards than count.
 */
using App.Usr;
using App.Usr.Data;
using UnityEngine;

namespace App.Tut
{
    public class MinionsCountCondition : Condition
    {
        IUser user;
        int count;

        public MinionsCountCondition(IUser user, int count)
        {
            this.user = user;
            this.count = count;
        }

        public override bool IsFulfilled()
        {
            // With count 3, four cards are needed.
            return user.Cards.Count>count;
        }
    }
}
