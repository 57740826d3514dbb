/*
 * Plain field record for one chest definition, with no behavior of its own.
 */
namespace App.Db
{
	using Newtonsoft.Json;

	public class ChestDefinition
	{
		public string ChestId;
		public string ChestType;
		public string Name;
		public string Description;
		public int Amount;
		public float ExtraChance;
	}
}
