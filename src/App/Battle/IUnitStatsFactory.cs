/*
 * Declares how battle UnitStats are built: from PvP public units, enemy definitions scaled by a
 * power coefficient, cards, definitions with extra perks, or existing stats at a new level.
 */
using App.Db;
using App.Usr.Data;
using System.Collections.Generic;

namespace App.Battle
{
	public interface IUnitStatsFactory
	{
		Components.UnitStats CreateEnemyPvpUnit( PublicUnit friendUnit );
		Components.UnitStats CreateEnemyUnit( EnemyDefinition.EnemyUnit unit, float powerCoef );
		Components.UnitStats CreateUnit( CardInfo x );
		Components.UnitStats CreateUnitFromDefinition( UnitDefinition definition, List<string> extraPerks, int level );
		Components.UnitStats CreateFromDifferentLevel( Components.UnitStats stats, int newLevel );
	}
}
