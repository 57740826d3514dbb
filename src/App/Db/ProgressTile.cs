/*
 * Data record naming a map, its variant, a tile quest and an UnlockedInLeague number.
 */
namespace App.Db
{
    public class ProgressTile
	{
		public string MapId;

		public string MapVariant;

		public string TileQuestId;

		public int UnlockedInLeague;
	}
}
