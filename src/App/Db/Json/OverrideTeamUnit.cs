/*
 * One unit of a test team; ConvertOverrideTeams passes its three perks as one array.
 */
namespace App.Db.Json
{
	public class OverrideTeamUnit
	{
		public string Minion;
		public bool   InParty;
		public int    Level;
		public string Perk1;
		public string Perk2;
		public string Perk3;
	}
}
