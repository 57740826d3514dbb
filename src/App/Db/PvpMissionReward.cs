/*
 * Carries two integer experience amounts, SummonerXp and MinionXp, with no logic.
 */
namespace App.Db
{
    public class PvpMissionReward
    {
        public int SummonerXp;

        public int MinionXp;
    }
}
