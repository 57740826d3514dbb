/*
 * Tutorial condition that holds when the user's team 0 contains a card with the given definition
 * id.
 */
using System.Linq;
using App.Usr;
using App.Usr.Data;

namespace App.Tut
{
    public class HasMinionCondition : Condition
    {
        IUser user;
        string minionDefId;

        public HasMinionCondition(IUser user, string minionDefId)
        {
            this.minionDefId = minionDefId;
            this.user = user;
        }

        public override bool IsFulfilled()
        {
            // Null entries are filtered out first so DefinitionId is never read on null.
            var filtered = user.GetTeam(0).Where(x => x != null).ToList();
            // Returns on the first match; an empty team or no match gives false.
            for (int i = 0; i < filtered.Count; i++)
            {
                if (filtered[i].DefinitionId.Equals(minionDefId))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
