/*
 * Data record holding two card reward identifiers as plain strings.
 */
namespace App.Db
{
    public class MissionRewards
    {
        public string SpecialCardReward;
        public string OneTimeCardReward;
    }
}
