namespace App.Battle
{
    /// <summary>
    /// The phases of a time-limited match, in the order TimePhaseProcessor moves through them.
    /// </summary>
    public enum TimePhases
    {
        Initial,
        Normal,
        Boosted,
        Final,
        Over,
    }
}
