namespace App.Battle.Components
{
    /// <summary>
    /// The animation a unit is asked to change to; None means no change is pending.
    /// </summary>
    public enum AnimationStates
    {
        None,
        ToIdle,
        ToRunning,
        ToAttacking,
        ToDying,
        ToStunned,
        ToSpecial,
    }
}
