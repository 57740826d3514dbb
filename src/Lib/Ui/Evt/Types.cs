namespace Lib.Ui.Evt
{
    /// <summary>
    /// Members have implicit values 0 to 27 in declaration order, so MissionUnlockFinished is 25.,
    /// Members have implicit values 0 to 26 in declaration order, so MissionUnlockFinished is 25.
    /// Inserting or reordering shifts every later value and breaks anything stored as an int.
    /// </summary>
    public enum Types
    {
        ActionFinished,
        Click,
        UiDrop,
        WindowOpen,
        WindowOpenFinished,
        WindowClose,
        WindowCloseFinisihed,
        SceneLoaded,
        UiSceneLoaded,
        BattleLoaded,
        BattleFinished,
        MissionWon,
        ChangeEnabled,
        ChangeInteractable,
        PlayerEnergyFull,
        BecameVisible,
        ZoomLimit,
        UnitLeveledUp,
        Back,
        EffectStarted,
        FreeChestBought,
        HeroCardOpenClose,
        PlayerNameChanged,
        BossIntroFinished,
        MainFrameSectionLoaded,
        MissionUnlockFinished,
        MapRegionReady,
        MapPortalUnlocked,
        ArenaLeaderboardsLoaded
    }
}
