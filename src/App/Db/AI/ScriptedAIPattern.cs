/*
 * Holds one named AI pattern: states sorted by integer key, a starting state number, and a
 * separate transition list.
 */
namespace App.Db.AI
{
	using System.Collections.Generic;
	using Lib;
	public class ScriptedAIPattern
	{
		public ScriptedAIPattern()
		{
			this.States = new SortedList<int, AIState>();
			this.GlobalTransitions = new List<ScriptedAITransition>();
		}
		
		public string Name { get; set; }
		public int BeginningState { get; set; }		
		public SortedList<int, AIState> States { get; set; }
		public List<ScriptedAITransition> GlobalTransitions { get; set; }
	}
}
