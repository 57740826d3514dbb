/*
 * Applies one level-up to an owned unit. It removes cards, charges soft currency, raises the
 * level, recomputes team power from team 0, and grants XP. The count, the price and the XP all use
 * the level before the increment.
 */
using System.Linq;
using App.Usr;

namespace App.Net.Server.Methods
{
    public static class LevelUpUnitHandler
    {
        public static ActionResponse Process(IEditableUser user, ActionRequest request, int timestamp)
        {
            Api.LevelUpUnitRequest levelUpRequest = (Api.LevelUpUnitRequest)request;

            var unit = user.Profile.Cards.OwnedCards[levelUpRequest.UnitId];
            var unitDef = user.Data.Units[levelUpRequest.UnitId];

            // Count and price are both read at the current level, before unit.Level++ runs.
            unit.Count -= user.Data.Utils.GetLevelUpCount(unit.Level, unitDef.Rarity);
            user.Pay(new Db.Cost {Soft = user.Data.Utils.GetLevelUpPrice(unit.Level, unitDef.Rarity )}, timestamp);
            unit.Level++;
            user.Profile.TeamPower = user.Data.Utils.CalculateTeamPower(user.Profile.Cards.GetAsTeam(0).Where(x => x != null).ToList());

            // unit.Level - 1 restores the pre-increment level. For example, going from level 3 to
            // 4 looks up the XP gain for level 3.
            var xpGained = user.Data.Utils.GetLevelUpXpGain(unit.Level - 1, unitDef.Rarity);
            user.AddXp(xpGained);

            return new Api.LevelUpUnitResponse {XpGained = xpGained};
        }
    }
}
