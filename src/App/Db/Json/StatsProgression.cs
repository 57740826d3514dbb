/*
 * Per-rarity stat lists, stored as five flat columns for each of four rarities.
 * ConvertStatsProgression regroups them into one Progression per rarity key and shares these lists
 * rather than copying them.
 */
using System.Collections.Generic;

namespace App.Db.Json {
	public class StatsProgression {
		public List<int> CommonCopies;
		public List<int> CommonDamage;
		public List<int> CommonHP;
		public List<int> CommonSC;
		public List<int> CommonXP;
		public List<int> RareCopies;
		public List<int> RareDamage;
		public List<int> RareHP;
		public List<int> RareSC;
		public List<int> RareXP;
		public List<int> EpicCopies;
		public List<int> EpicDamage;
		public List<int> EpicHP;
		public List<int> EpicSC;
		public List<int> EpicXP;
		public List<int> LegendaryCopies;
		public List<int> LegendaryDamage;
		public List<int> LegendaryHP;
		public List<int> LegendarySC;
		public List<int> LegendaryXP;
	}
}
