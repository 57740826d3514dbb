/*
 * Assembles the UI configuration for this mode. It sets up the main frame handler and content
 * factory, loads the UI resource lists when a resource manager is given, registers one SceneState
 * per scene, and adds component factories keyed by controller type. Scene and window names are
 * shared string constants, so the root and the scene states use identical names. Create builds a
 * new configuration on every call and keeps no state.
 */
using System.Collections.Generic;
using App.Ui;
using Lib.Ui;
using Lib.Ui.Comp;
using Lib.Res;


namespace App.WthOMat
{

    public class WthOMatRCUiConfig
    {

        /// <summary>
        /// These names are used both as state names here and by the root when it loads the landing
        /// scene.
        /// </summary>
        public static class Scene
        {
            public static string WthOMatIntro = "WthOMatIntro";
            public static string Game = "Game";
            public static string WthOMatLanding = "WthOMatLanding";
            public static string Loading = "Loading";
        }

         public static class Window
        {
            public static string WthOMatVersusWindow = "WthOMatVersusWindow";
            public static string WthOMatWinLoseWindow = "WthOMatWinLoseWindow";

        }

        public static UiConfig Create(IResourceManager resManager)
        {

            var uiConfig = new UiConfig();
            uiConfig.MainFrameHandler = new Ui.RCMainFrameHandler();
            uiConfig.MainFrameContentFactory = new Ui.RCMainFrameContentFactory("Prefabs/Ui/Components/Menu/MainFrame/", resManager);

            // With a null resource manager, Resources stays unset. The content factory above still
            // receives the null manager.
            if (resManager != null)
            {
                uiConfig.Resources = resManager.LoadPrefab("Prefabs/Ui/UiResources").GetComponent<ResourceLists>();
            }

            uiConfig.StateMachinesBehavs = new List<SceneState>();

            SceneState sceneState;

            // The intro scene sets only its name and UI scene and leaves every flag at its
            // default.
            sceneState = new SceneState();
            sceneState.StateName = Scene.WthOMatIntro;
            sceneState.SceneUi = "UiSceneIntro";
            uiConfig.StateMachinesBehavs.Add(sceneState);

            // The landing scene plays the menu music, sets the loading scene flag and hides the
            // main frame.
            sceneState = new SceneState();
            sceneState.StateName = Scene.WthOMatLanding;
            sceneState.SceneUi = "UiSceneWthOMat";
            sceneState.MusicName = "MenuMusic";
            sceneState.LoadingSceneFlag = true;
            sceneState.ShowMainFrame = false;
            uiConfig.StateMachinesBehavs.Add(sceneState);

             // The loading scene shows its own UI without the main frame.
             sceneState = new SceneState();
            sceneState.StateName = Scene.Loading;
            sceneState.SceneUi = "UiSceneLoading";
            sceneState.ShowMainFrame = false;
            uiConfig.StateMachinesBehavs.Add(sceneState);

            // The game scene stops the music on leave, destroys the HUD and main frame, and sets
            // the loading scene flag.
            sceneState = new SceneState();
            sceneState.StateName = Scene.Game;
            sceneState.SceneUi = "UiSceneWthOMatGame";
            sceneState.StopMusicOnLeave = true;
            sceneState.DestroyHud = true;
            sceneState.LoadingSceneFlag = true;
            sceneState.DestroyMainFrame = true;
            uiConfig.StateMachinesBehavs.Add(sceneState);

            // component factories
            uiConfig.CompFactories = new Dictionary<System.Type, UiFactory.CompFactory>();
            UiFactory.CompFactory factory;

            // Battle buttons are created from the prefab named Unit in the game components folder.
            factory = new UiFactory.CompFactory();
            factory.Type = typeof(BattleButtonController);
            factory.PrefabPath = "Prefabs/Ui/Components/Game/";
            factory.PrefabName = "Unit";

            // Dictionary.Add throws on a duplicate key, so each component type can be registered
            // only once.
            uiConfig.CompFactories.Add(typeof(BattleButtonController), factory);

            // base ui
            factory = new UiFactory.CompFactory();
            // This entry and the SceneCanvas entry give a prefab path but no PrefabName.
            factory.PrefabPath = "Prefabs/Ui/UiScene/";
            factory.Type = typeof(UiSceneController);
            uiConfig.CompFactories.Add(typeof(UiSceneController), factory);

            factory = new UiFactory.CompFactory();
            factory.PrefabPath = "Prefabs/Lib/Ui/Components/";
            factory.Type = typeof(SceneCanvas);
            uiConfig.CompFactories.Add(typeof(SceneCanvas), factory);

            return uiConfig;
        }
    }
}
