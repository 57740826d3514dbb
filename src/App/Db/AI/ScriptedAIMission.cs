namespace App.Db.AI
{
	using System.Collections.Generic;
	using Lib;

	/// <summary>
	/// Enemy team for a mission: one unit id, level and extra perks per entry in Team.
	/// </summary>
	public class ScriptedAIMission
	{
		/// <summary>
		/// The team the enemy AI will have.
		/// </summary>
		public EnemyDefinition EnemyTeam;

		public ScriptedAIMission()
		{
			this.Team = new List<Unit>();
		}
		
		public List<Unit> Team { get; set; }

		public class Unit
		{
			public string Id;
			public int Level;
			public List<string> Perks = new List<string>();

			public Unit()
			{
			}
		}
	}
}
