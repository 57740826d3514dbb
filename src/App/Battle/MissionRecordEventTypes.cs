namespace App.Battle
{
    /// <summary>
    /// The kinds of event a MissionRecord keeps.
    /// </summary>
    public enum MissionRecordEventTypes
    {
        UnitSpawn,
        UnitDeath,
        PlayerDeath,
        Ability,
    }
}
