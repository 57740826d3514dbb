/*
 * Pooled league list entry with a trophy count and an id.
 */
using Lib.Res;

namespace App.Ui
{
	public class LeagueItem : PoolableGameObject
	{
		public int Trophies { get; protected set; }
		public string Id { get; protected set; }
	}
}
