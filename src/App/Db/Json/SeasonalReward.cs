/*
 * Reward row for one item, stored in JsonDb.SeasonRewards under a string key.
 */
namespace App.Db.Json
{
	public class SeasonalReward
	{
		public string Item;
		public int Top1;
		public int Top3;
		public int Top5;
		public int Top10;
		public int MinAmount;
	}
}
