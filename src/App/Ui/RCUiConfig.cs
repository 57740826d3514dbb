/*
 * Holds the string names for scenes, windows, transitions and stored data keys, and builds the
 * UiConfig the UI library starts from. Create wires in the main-frame handler and content factory.
 * It loads the ResourceLists component when a resource manager is given. It registers one
 * SceneState per scene with its UI prefab name, music and HUD or main-frame flags. It also maps
 * component types to the prefab folders and names they are built from. Each SceneState takes its
 * StateName from the Scene constants, so a value changed there changes the registered state name
 * too.
 */
using System;
using System.Collections.Generic;

using Lib.Res;
using Lib.Ui;
using Lib.Ui.Hud;
using Lib.Ui.Comp;

namespace App.Ui
{
	public static class RCUiConfig
    {
        /// <summary>
        /// Create registers one SceneState for each of these six names. All the names in this class
        /// are public static fields, not const or readonly, so any code can reassign them at run
        /// time and they can't serve as switch case labels.
        /// </summary>
        public static class Scene
        {
            public static string Intro = "Intro";
            public static string Game = "Game";
            public static string Map = "Map";
            public static string Loading = "Loading";
            public static string Restart = "Restart";
            public static string DownloadAssets = "DownloadAssetsScene";
        }

        /// <summary>
        /// Window names that callers pass to the window manager, as ShopOffersController does with
        /// ShopOfferConfirmWindow through Context.WindowManager.OpenWindow.
        /// </summary>
        public static class Window
        {
            public static string ArenaWindow = "ArenaWindow";
            public static string ClanWindow = "ClanWindow";
            public static string WinLoseWindow = "WinLoseWindow";
            public static string WinChestWindow = "WinChestWindow";
            public static string LeagueChestWindow = "LeagueChestWindow";
            public static string VersusWindow = "VersusWindow";
            public static string QuitWindow = "QuitWindow";
            public static string ShopOfferConfirmWindow = "ShopOfferConfirmWindow";
            public static string OnboardingRewardWindow = "OnboardingRewardWindow";
            public static string TutV2Hint = "TutV2Hint";
            public static string PlayerProfileWindow = "PlayerProfileWindow";
            public static string ArenaCardInfoWindow = "ArenaCardInfoWindow";
            public static string TutorialNarrator = "TutorialNarrator";
            public static string TutorialNarratorDown = "TutorialNarratorDown";
            public static string LoseWindow = "LoseWindow";
            public static string NewHeroLevelUpWindow = "NewHeroLevelUpWindow";
            public static string NewSummonerLevelUpWindow = "NewSummonerLevelUpWindow";
            public static string CardInfoWindow = "CardInfoWindow";
            public static string ChestRewardWindow = "ChestRewardWindow";
            public static string ChapterLockedWindow = "ChapterLockedWindow";
            public static string ChestDropsWindow = "ChestDropsWindow";
            public static string EventInfoWindow = "EventInfoWindow";
            public static string FacebookInviteWindow = "FacebookInviteWindow";
            public static string FacebookInvitedWindow = "FacebookInvitedWindow";
            public static string FacebookLoginWindow = "FacebookLoginWindow";
            public static string FinishLeagueRewardWindow = "FinishLeagueRewardWindow";
            public static string GiftMessageWindow = "GiftMessageWindow";
            public static string InboxMessageWindow = "InboxMessageWindow";
            public static string LeaderboardWindow = "LeaderboardWindow";
            public static string LeagueTransitionWindow = "LeagueTransitionWindow";
            public static string LeagueWindow = "LeagueWindow";
            public static string PlayerNameWindow = "PlayerNameWindow";
            public static string PrebattleAnimFinished = "PrebattleAnimFinished";
            public static string PromoRewardWindow = "PromoRewardWindow";
            public static string ShopSpecialDealWindow = "ShopSpecialDealWindow";
            public static string SyncPvpMatchmakerWindow = "SyncPvpMatchmakerWindow";
            public static string TrophyExchangeWindow = "TrophyExchangeWindow";
            public static string UserDetailsWindow = "UserDetailsWindow";
        }

        /// <summary>
        /// Transition names; Create itself does not refer to them.
        /// </summary>
        public static class Transition
        {
            public static string FadeInFadeOut = "FadeInFadeOut";
            public static string LoadingWithSplash = "LoadingWithSplash";
            public static string LoadingTransparent = "LoadingTransparent";
        }

        /// <summary>
        /// Keys for stored values. The string value, not the field name, is the key: SeenQuests
        /// uses "seenQuests" and UnitIntros uses "unit_intros". Renaming a field is harmless, but
        /// changing a value changes the key that gets looked up.
        /// </summary>
        public static class DataKey
        {
            public static string LeagueReward = "LeagueReward";
            public static string LastPlayedArenaId = "LastPlayedArenaId";
            public static string ChestData = "ChestData";
            public static string SelectedBattleParams = "SelectedBattleParams";
            public static string PvpMissionId = "PvpMissionId";
            public static string SelectedMission = "SelectedMission";
            public static string ReinitBattle = "ReinitBattle";
            public static string MissionRecord = "MissionRecord";
            public static string ArenaOwnedUnits = "ArenaOwnedUnits";
            public static string Locale = "Locale";
            public static string SeenQuests = "seenQuests";
            public static string SeenChangeName = "SeenChangeName";
            public static string UnitIntros = "unit_intros";
            public static string IsLocaleSupported = "IsLocaleSupported";
            public static string NewArenaChestIndex = "NewArenaChestIndex";
            public static string SeenEventMsg = "SeenEventMsg";
            public static string SeenInboxMsg = "SeenInboxMsg";
            public static string NewUnits = "NewUnits";
        }

        /// <summary>
        /// Builds a new UiConfig on each call. resManager may be null: Resources then keeps its
        /// default, and everything else is still filled in.
        /// </summary>
        public static UiConfig Create(IResourceManager resManager)
        {
            UiConfig conf = new UiConfig();

            #region Ui Behaviors
            conf.MainFrameHandler = new RCMainFrameHandler();
            // The content factory gets the same main-frame prefab folder that the
            // MainFrameController entry below uses, and the resource manager exactly as passed,
            // null included.
            conf.MainFrameContentFactory = new RCMainFrameContentFactory("Prefabs/Ui/Components/Menu/MainFrame/", resManager);

            if (resManager != null)
            {
                // Loads the UiResources prefab and takes its ResourceLists component.
                conf.Resources = resManager.LoadPrefab("Prefabs/Ui/UiResources").GetComponent<ResourceLists>();
            }

            conf.StateMachinesBehavs = new List<SceneState>();

            // Each state gets its own SceneState. Reusing one object for every Add would leave the
            // list holding a single instance six times, all carrying the last settings.
            SceneState state = new SceneState();
            state.StateName = Scene.Intro;
            state.SceneUi = "UiSceneIntro";
            conf.StateMachinesBehavs.Add(state);

            // Loading hides the main frame; any flag not set here keeps SceneState's own default.
            state = new SceneState();
            state.StateName = Scene.Loading;
            state.SceneUi = "UiSceneLoading";
            state.ShowMainFrame = false;
            conf.StateMachinesBehavs.Add(state);

            // Game stops music when left and destroys the HUD and main frame. It is the only state
            // here that sets LoadingSceneFlag to true.
            state = new SceneState();
            state.StateName = Scene.Game;
            state.SceneUi = "UiSceneGame";
            state.StopMusicOnLeave = true;
            state.DestroyHud = true;
            state.LoadingSceneFlag = true;
            state.DestroyMainFrame = true;
            conf.StateMachinesBehavs.Add(state);

            // Map shows loading, plays MenuMusic and keeps it playing when left, and uses the HUD
            // mode without medals.
            state = new SceneState();
            state.StateName = Scene.Map;
            state.SceneUi = "UiSceneMap";
            state.ShowLoading = true;
            state.MusicName = "MenuMusic";
            state.HudMode = HudController.HudMode.HM_NO_MEDALS;
            state.StopMusicOnLeave = false;
            conf.StateMachinesBehavs.Add(state);

            // Restart and DownloadAssets have an empty SceneUi and hide the main frame. Restart
            // stops music when left, while DownloadAssets plays MenuMusic and keeps it.
            state = new SceneState();
            state.StateName = Scene.Restart;
            state.SceneUi = string.Empty;
            state.StopMusicOnLeave = true;
            state.LoadingSceneFlag = false;
            state.ShowMainFrame = false;
            conf.StateMachinesBehavs.Add(state);

            state = new SceneState();
            state.StateName = Scene.DownloadAssets;
            state.SceneUi = string.Empty;
            state.MusicName = "MenuMusic";
            state.StopMusicOnLeave = false;
            state.LoadingSceneFlag = false;
            state.ShowMainFrame = false;
            conf.StateMachinesBehavs.Add(state);
            #endregion

            #region UiFactory
            // Keyed by component type, with each entry's Type repeating its key. The first three
            // entries name a specific prefab; the scene entries give only a folder and leave
            // PrefabName unset.
            conf.CompFactories = new Dictionary<Type, UiFactory.CompFactory>()
            {
                { typeof(MainFrameController), new UiFactory.CompFactory(){Type = typeof(MainFrameController), PrefabPath = "Prefabs/Ui/Components/Menu/MainFrame/", PrefabName = "MainFrame"}},
                { typeof(HudController), new UiFactory.CompFactory(){Type = typeof(HudController), PrefabPath = "Prefabs/Ui/Components/Menu/", PrefabName = "PnlHUD"}},
                { typeof(BattleButtonController), new UiFactory.CompFactory(){Type = typeof(BattleButtonController), PrefabPath = "Prefabs/Ui/Components/Game/", PrefabName = "Unit"}},

                #region scene
                { typeof(UiSceneController), new UiFactory.CompFactory(){PrefabPath = "Prefabs/Ui/UiScene/", Type = typeof(UiSceneController)}},
                { typeof(SceneCanvas), new UiFactory.CompFactory(){PrefabPath = "Prefabs/Lib/Ui/Components/", Type = typeof(SceneCanvas)}},
                { typeof(TransitionBackground), new UiFactory.CompFactory(){PrefabPath = "Prefabs/Lib/Ui/Components/", Type = typeof(TransitionBackground)}},
                #endregion
            };
            #endregion

            return conf;
        }
    }
}
