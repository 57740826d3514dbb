/*
 * Tutorial condition that holds when team 0 has a card with the given definition id, the next
 * soft-currency level-up cost is affordable, and the card's copy count reaches the required
 * copies.
 */
using App.Db;
using App.Usr;
using App.Usr.Data;

namespace App.Tut
{
    public class CanLevelUpHeroCondition : Condition
    {
        IUser user;
        string minionDefId;

        public CanLevelUpHeroCondition(IUser user,string minionDefId)
        {
            this.minionDefId = minionDefId;
            this.user = user;
        }

        public override bool IsFulfilled()
        {
            // Takes the first non-null card in team 0 whose DefinitionId matches.
            var card = user.GetTeam(0).Find(x => x != null && x.DefinitionId.Equals(minionDefId));
            var cost = new Cost();
            // Only the soft part of the cost is filled in.
            cost.Soft = card.NextLevelUpCost;
            // Payment is checked on Root's session user, while the card comes from the user passed
            // in.
            if (Root.Instance.Session.User.CanPay(cost) && card.Count >= card.CopiesRequired)
            {
                return true;
            }
            return false;
        }
    }
}
