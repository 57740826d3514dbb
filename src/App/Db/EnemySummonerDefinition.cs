/*
 * One enemy summoner row; GetEnemyTeam reads its Boss flag by summoner id.
 */
namespace App.Db
{
	public class EnemySummonerDefinition
	{
		public string Id;
		
		public string Name;
		
		public float HealthModifier;
		
		public bool Boss;
		
		public string Ability1;
		
		public string Ability2;
		
		public string Ability3;
	}
}
