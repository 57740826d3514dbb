/*
 * Names the three kinds of leaderboard a caller can ask for.
 */
namespace App.Net
{
	public enum LeaderboardTypes
	{
		Top,
		Cohort,
		Friends
	}
}
