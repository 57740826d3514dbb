/*
 * One AI state change: an event, its float parameter, a condition type and the next state's
 * number.
 */
namespace App.Db.AI
{
	public class ScriptedAITransition
	{
		public ScriptedAITransition()
		{
		}

		public ScriptedAIEvent Event { get; set; }
		public float Param { get;  set; }
		public ConditionTypes ConditionType { get; set; }
		public int NextState { get; set; }
	}
}
