
/*
 * Runtime item built by ConvertItems from a JSON Material; ItemType, Useable and UseType default
 * to None, No and None when their source text is empty or not a member name.
 */
namespace App.Db {
	public class ItemDefinition {
		public string Id { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string IconName { get; set; }

		public LootTypes ItemType { get; set; }

		public string Rarity { get; set; }

		public int Level { get; set; }

		public float Probability { get; set; }

		public int CraftingCost { get; set; }

		public UseableItemClasses Useable { get; set; }

		public UseableItemTypes UseType { get; set; }

		public string UseValue { get; set; }
	}
}
