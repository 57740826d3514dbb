namespace App.Battle
{
    /// <summary>
    /// The kind of battle; BattleLogic picks the opponent's driver (AI or hotseat player) by it.
    /// </summary>
    public enum BattleModes
    {
        Pve,
        Pvp,
        Hotseat,
        Campaign,
        Sync,
        Story,
    }
}
