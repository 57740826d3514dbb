/*
 * One faction entry, passed from JsonDb.Factions into Data.Factions without change.
 */
namespace App.Db {
	public class FactionDefinition {
		public string Id;
		public string Name;
		public string Description;
	}
}
