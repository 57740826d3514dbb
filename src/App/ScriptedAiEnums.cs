/*
 * Comparison operators and event kinds for scripted AI, both numbered from zero.
 */
namespace App	{
namespace  Db	{
namespace  AI
{
	public enum ConditionTypes
	{
		LessThan = 0,
		LessOrEqual,
		Equal,
		EqualOrGreater,
		Greater,
	}

	public enum ScriptedAIEvent
	{
		AIDamaged = 0,
		EnemyDamaged,
		FirstEnemyUnitSpawned,
		AIUnitReached,
		EnemyUnitReached,
		TimeElapsed,
		TotalTimeElapsed,
		AIUnitKilled,
		EnemyUnitKilled,
	}
}
}
}
