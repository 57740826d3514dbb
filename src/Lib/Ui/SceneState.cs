using Lib.Ui.Hud;

namespace Lib.Ui
{
    /// <summary>
    /// How the UI behaves in one scene: its scene UI prefab, main frame, HUD, music and loading
    /// screen.
    /// </summary>
    public class SceneState
    {
        public string StateName;
        public string SceneUi;
        public bool ShowMainFrame = true;
        public bool DestroyMainFrame;
        public bool DestroyHud;
        public bool StopMusicOnLeave;
        public bool LoadingSceneFlag;
        public bool ShowLoading;
        public string MusicName;
        public HudController.HudMode HudMode = HudController.HudMode.HM_ALL_VISIBLE;
    }
}
