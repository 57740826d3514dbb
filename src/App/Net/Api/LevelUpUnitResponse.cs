/*
 * Response type for unit level-ups, holding the XP the player gained.
 */
namespace App.Net.Api
{
    public class LevelUpUnitResponse : ActionResponse
    {
        public int XpGained;
    }
}
