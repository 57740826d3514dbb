/*
 * Shows the onboarding reward window with coin and gem amounts taken from chest data that another
 * screen stored. On OK it routes the player onward. If any asset bundles need updating, it goes to
 * the asset download scene. Otherwise it goes to the map scene behind a loading splash, and the
 * name window opens there when the "choose_name" experiment check does not pass.
 */
using App.Net.Api;
using App.Ui.Data;
using App.Usr;
using Lib.Res;
using App.Res.Ab;

namespace App.Ui
{
    public class OnboardRewController : Lib.Ui.WindowController
    {
        private OnboardRewView onboardRewView;

        public override void Init(object param)
        {
            onboardRewView = View as OnboardRewView;            
            // Chest data is popped from persistent data under the ChestData key. SC fills the
            // coins label and HC fills the gems label.
            ChestData chestData = Root.Instance.PersistentData.PopData(RCUiConfig.DataKey.ChestData) as ChestData;
            onboardRewView.Initialize(chestData.SC, chestData.HC);
            onboardRewView.BtnOK.onClick.AddListener(() => { OnOkClick(); });
        }

        private void OnOkClick()
        {
            // The reward window closes before any scene load starts.
            Context.WindowManager.CloseWindow(Name, false);
            Lib.Ui.LoadSceneParam param = new Lib.Ui.LoadSceneParam();
            var downloader = Root.Instance.Res.ABundles.GetAssetBundlesForUpdate(new DownloadGroupResolver(Root.Instance.Session, Root.Instance.Res.ABundles));
            // Any bundle counted for update sends the player to the download scene first; the map
            // loads only when the count is 0.
            if (downloader.Count > 0)
            {
                param.UsedTransition = new Lib.Ui.LoadSceneParam.Transition(RCUiConfig.Transition.FadeInFadeOut);
                Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.DownloadAssets, param);
            }
            else
            {
                // The map opens on its Battle section and uses the splash transition rather than
                // the fade.
                param.MainFrameSection = "Battle";
                param.UsedTransition = new Lib.Ui.LoadSceneParam.Transition(RCUiConfig.Transition.LoadingWithSplash);
                // The name window is queued to open with the map only when the experiment check
                // fails.
                if (!Root.Instance.Experimentation.Passes("choose_name"))
                {
                    param.OpenWindow = new Lib.Ui.LoadSceneParam.WindowToOpen() { Name = "PlayerNameWindow", AddBg = true };
                }

                Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, param);
            }
        }
    }
}
