/*
 * Unity scene script whose Start plays menu music, unloads all bundles and unused assets, and
 * shows the loading bar. It then waits for the foreground bundle download before loading the Map
 * scene into the Battle section. Before loading, it registers for UI events, and it hides the
 * loading visual and unregisters once the Map scene reports loaded.
 */
using System.Collections;
using Lib.Res;
using Lib.Res.Ab;
using Lib.Ui.Evt;
using Lib.Anal;
using Lib.Ui;
using App.Ui;
using UnityEngine;

namespace App.Res.Ab
{
	/// <summary>
	/// 	Scene Responsible for Downloading assets.
	///		Next Scene: Map
	/// </summary>
	public  class DownloadAssetsScene : MonoBehaviour
	{
		private void Start()
		{
			StartCoroutine(CheckAndDownload());
		}

		private IEnumerator CheckAndDownload()
		{
	
			Root.Instance.Sound.PlayMusic("MenuMusic");



			Root.Instance.Res.ABundles.UnloadAllBundles(true);
			Resources.UnloadUnusedAssets();

			App.Vis.LevelLoadingVisual.Show(true, true, false, false);
			App.Vis.LevelLoadingVisual.SetLoadingBarType(true);
			App.Vis.LevelLoadingVisual.SetProgress(0, 0);

			yield return StartCoroutine(Root.Instance.Res.ABundles.AssetBundlesDownloader.StartAssetBundleDownload(
				(DownloadAllABProgress progress) => App.Vis.LevelLoadingVisual.OnDownloadProgress(progress)));
			App.Vis.LevelLoadingVisual.SetProgress(100, 100);


			yield return 0;

			// Unloads the bundles again so that the Map scene starts with no bundle still loaded
			// from the download step.
			Root.Instance.Res.ABundles.UnloadAllBundles(true);
			Resources.UnloadUnusedAssets();

			Root.Instance.UiManager.EventDispatcher.Register(OnUiEvent);

			var loadSceneParam = new LoadSceneParam
			{
				MainFrameSection = "Battle",
				UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.LoadingWithSplash),
			};

			// The player name window opens with the Map scene only when the "choose_name"
			// experiment does not pass.
			if (! Root.Instance.Experimentation.Passes("choose_name"))
			{
				loadSceneParam.OpenWindow = new LoadSceneParam.WindowToOpen { Name = "PlayerNameWindow", AddBg = true };

			}

			Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, loadSceneParam);
	
		}

		private void OnUiEvent(Lib.Ui.Evt.Event evt)
		{
			if (evt.Type == Lib.Ui.Evt.Types.SceneLoaded && evt.Param.Equals(RCUiConfig.Scene.Map))
			{
				Root.Instance.UiManager.EventDispatcher.Unregister(OnUiEvent);

				App.Vis.LevelLoadingVisual.Hide();
			}
		}
	}
}
