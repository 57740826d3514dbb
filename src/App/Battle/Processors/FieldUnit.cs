/*
 * A plain record of a unit's float position, side and stats.
 */
using App.Battle.Components;

namespace App.Battle.Processors
{
    public class FieldUnit
    {
        public float Position;
        public CombatSide Team;
        public Components.UnitStats Stats;
    }
}
