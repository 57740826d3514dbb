/*
 * Data record pairing an unlock type string with an unlock id, both properties.
 */
namespace App.Db
{
    public class LeagueUnlock
	{
		public string UnlockType { get; set; }

		public string UnlockId { get; set; }
	}
}
