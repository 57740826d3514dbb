/*
 * Item classification enums for the database layer: loot kinds, kinds of usable item, and a
 * three-way class of usable items. All values are implicit, counting up from zero, and Gatcha and
 * Ticket appear in both of the first two enums.
 */
using Lib.ECS;

namespace App	{
namespace  Db
{
		public enum LootTypes
		{
			None,
			Essence,
			Fragment,
		   	Ingredient,		
		   	MinionPart,
			Rune,
			Runeshard,
			Vial,
			Gatcha,
			Gatchashard,
			Potion,
			Consumable,
			Ticket
		}
		public enum UseableItemTypes
		{
			None,
			SCBoost,
			XPBoost,
			DropBoost, 
			RecycleBoost, 
			Stamina,
			Gatcha,
			Ticket,
			XP,
			XP_Fighter,
			XP_Tank,
			XP_Ranger,
			XP_Wildcard,
			XP_Sorcerer,
			Rune,
			RuneForget
		}

		public enum UseableItemClasses
		{
			No,
			Minion,
			Summoner
		}
	}
}
