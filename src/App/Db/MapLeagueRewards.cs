/*
 * Data record tying a league number to its last mission, reward and empower bonus strings.
 */
namespace App.Db
{
    public class MapLeagueRewards
	{
		public int League;

		public string LastMission;

		public string Reward;

		public string EmpowerBonus;
	}
}
