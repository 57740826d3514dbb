/*
 * Two AI modes with fixed values 0 and 1: enemy PvP AI and autoplay.
 */
namespace App.Battle.AISM
{
	public enum AIModes
	{
		EnemyPvpAi = 0,
		Autoplay = 1,
	}
}
