/*
 * Runs asset bundle downloads as Unity coroutines. The foreground pass fetches the versions list,
 * the manifest, the external info and then every allowed bundle. After any failure it waits for
 * the player to dismiss an error box and then starts again from the versions list. When the
 * "ab_background_download" experiment passes, Download then installs a next-group resolver and
 * starts a background pass. That pass keeps an activity camera alive across scene loads and
 * restores the earlier resolver when it ends. Both passes finish in
 * StartInitialAssetBundlesDownloadingCoroutine, and Init must run before Download because the
 * background pass uses the manager stored there.
 */
using Lib.Anal;
using Lib.Res;
using Lib.Res.Ab;
using System;
using System.Collections;
using System.Collections.Generic;
using App.Ui;
using UnityEngine;
using Lib.Ui.Evt;
using Lib.Ui;
using App.Ui;

namespace App.Res.Ab
{
	public class AssetBundlesDownloader : MonoBehaviour, IAssetBundlesDownloader
	{
		/// <summary>
		/// Used to find the background camera by tag so it can be destroyed, and also given to it
		/// as its name.
		/// </summary>
		private const string TagForActivityCamera = "BgActivityCamera";
		private const string ActivityPrefab = "Prefabs/Ui/Components/Menu/BgActivityCamera";

		/// <summary>
		/// Handle of the background pass, used by a foreground pass and by the restart hook to stop
		/// it.
		/// </summary>
		private Coroutine  downloadAllABInBGCoroutine = null;
		/// <summary>
		/// The inner download coroutine of the background pass is started separately, so stopping
		/// the outer handle does not stop it and it needs its own stop.
		/// </summary>
		private IEnumerator downloadInBgCoroutine     = null;

		public List<IAssetBundlesCondition> Conditions { get; set; }
		/// <summary>
		/// After any bundle was updated, each entry is awaited in list order.
		/// </summary>
		public List<Lib.IUpdatable> Updatables { get; set; }

		private IResourceManager res;

		/// <summary>
		/// Creates the lists at component creation so that callers can add entries before Init or
		/// Download runs.
		/// </summary>
		void Awake()
		{
			Updatables = new List<Lib.IUpdatable>();
			Conditions = new List<IAssetBundlesCondition>();
		}

		/// <summary>
		/// Stores the manager and installs the current-group resolver. When the background
		/// experiment passes, it also hooks restarts so that a running background pass stops.
		/// </summary>
		public void Init(IResourceManager res)
		{
			this.res                       = res;
			res.ABundles.DownloadGroupResolver = new DownloadGroupResolver(Root.Instance.Session, res.ABundles);

			if (Root.Instance.Experimentation.Passes("ab_background_download"))
			{
				Root.Instance.RestartAction += delegate
				{
					if (downloadAllABInBGCoroutine != null) StopCoroutine(downloadAllABInBGCoroutine);
				};
			}
		}

		public IEnumerator Download()
		{
			if (Root.Instance.Experimentation.Passes("ab_background_download"))
			{
				yield return StartCoroutine(StartAssetBundleDownload((DownloadAllABProgress progress) => App.Vis.LevelLoadingVisual.OnDownloadProgress(progress)));

				// Keeps the resolver installed by the foreground pass so the background pass can
				// put it back when it finishes.
				var backupDownloadResolver     = res.ABundles.DownloadGroupResolver;
				// Example: while the tutorial is unfinished the active group is 0, so the
				// background pass fetches only group 1 bundles.
				res.ABundles.DownloadGroupResolver = new DownloadGroupResolver_NextGroup(Root.Instance.Session, res.ABundles);
				downloadAllABInBGCoroutine     = StartCoroutine(StartAssetBundleDownloadInBackground(
					delegate
					{
						res.ABundles.DownloadGroupResolver = backupDownloadResolver;
					}
				));
			}
			else
			{
				yield return StartCoroutine(StartAssetBundleDownload((DownloadAllABProgress progress) => App.Vis.LevelLoadingVisual.OnDownloadProgress(progress)));
			}
		}

		/// <summary>
		/// Returns only after the bundles are downloaded. Each step waits on flags that its
		/// callbacks set.
		/// </summary>
		public IEnumerator StartAssetBundleDownload(System.Action<DownloadAllABProgress> onProgress)
		{
			IResourceManager resMan = Root.Instance.Res;

			// If a background pass was started, it removes the camera, stops both coroutines and
			// all downloads, and waits one second before starting again.
			if (downloadAllABInBGCoroutine != null)
			{
				GameObject camGo = GameObject.FindGameObjectWithTag(TagForActivityCamera);
				if (camGo != null)
				{
					GameObject.Destroy(camGo);
				}

				if (downloadInBgCoroutine != null) StopCoroutine(downloadInBgCoroutine);
				StopCoroutine(downloadAllABInBGCoroutine);
				resMan.ABundles.StopAllDownloads();
				yield return new WaitForSeconds(1);
			}

			// Replaces any next-group resolver so that this pass fetches bundles up to the current
			// group.
			resMan.ABundles.DownloadGroupResolver = new DownloadGroupResolver(Root.Instance.Session, resMan.ABundles);

			App.Vis.LevelLoadingVisual.SetProgress(30f, 20f);

			bool canStartDownloading = true;
			bool downloaded = false;

			AnalyticsManager.Instance.Track("asset_bundle_fg_download_started");
			float downloadRealTimeStart = Time.realtimeSinceStartup;

			IEnumerator downloadCoroutine = null;
			var downloadInProgress = false;

			// A time-out stops every download and blocks the next attempt until the player
			// dismisses the error box.
			resMan.ABundles.TimeOut = delegate (string url)
			{
				resMan.ABundles.StopAllDownloads();

				canStartDownloading = false;
				downloaded = false;
				UiMessageBox.OpenMessage(string.Empty, Root.Instance.Text.GetText("STR_AB_DOWNLOAD_ERROR"), () =>
				{
					canStartDownloading = true;
					downloadInProgress = false;
				}, true, MessageController.FontType.NORMAL);
			};

			// A failed step shows the error box and uses continue. The box callback sets
			// canStartDownloading again, so the next iteration restarts from the versions list.
			while (!downloaded)
			{
				downloaded = false;
				// Polls each frame while an error box is still open.
				while (!canStartDownloading)
				{
					yield return 0;
				}

				// Download asset bundles compatility list
				var assetBundleCompatibilityListFinished = false;
				var assetBundleCompatibilityListSucc     = false;

				downloadCoroutine = resMan.ABundles.DownloadAssetBundleVersionsList(
					() =>
					{
						assetBundleCompatibilityListFinished = true;
						assetBundleCompatibilityListSucc = true;
					},
					(err) =>
					{
						assetBundleCompatibilityListFinished = true;
						assetBundleCompatibilityListSucc = false;
						canStartDownloading = false;
					});

				// Started without a yield, so the loop below polls the completion flag each frame
				// instead.
				StartCoroutine(downloadCoroutine);

				while (!assetBundleCompatibilityListFinished)
				{
					yield return 0;
				}

				if (!assetBundleCompatibilityListSucc)
				{
					UiMessageBox.OpenMessage(string.Empty, Root.Instance.Text.GetText("STR_AB_DOWNLOAD_ERROR"), () =>
					{
						canStartDownloading = true;
						downloadInProgress = false;
					}, true, MessageController.FontType.NORMAL);
					continue;
				}


				// Download asset bundle manifest json with info about all files to be downloaded
				var assetBundleManifestFinished = false;
				var assetManifetSucc = false;

				resMan.ABundles.DownloadManifest(
					() =>
					{
						assetBundleManifestFinished = true;
						assetManifetSucc = true;
					},
					(string error) =>
					{
						assetManifetSucc = false;
						assetBundleManifestFinished = true;
						canStartDownloading = false;
					});

				while (!assetBundleManifestFinished)
				{
					yield return 0;
				}

				if (!assetManifetSucc)
				{
					UiMessageBox.OpenMessage(string.Empty, Root.Instance.Text.GetText("STR_AB_DOWNLOAD_ERROR"), () =>
					{
						canStartDownloading = true;
						downloadInProgress = false;
					}, true, MessageController.FontType.NORMAL);
					continue;
				}


				// Load external assetbundles info
				var externalInfoInProgress = true;
				var externalInfoSucc = false;
				StartCoroutine(resMan.ABundles.DownloadExternalInfo(
					() =>
					{
						externalInfoSucc = true;
						externalInfoInProgress = false;
					},
					(string error) =>
					{
						externalInfoInProgress = false;
						externalInfoSucc = false;

						canStartDownloading = false;
					}));


				while (externalInfoInProgress)
				{
					yield return 0;
				}

				if (!externalInfoSucc)
				{
					UiMessageBox.OpenMessage(string.Empty, Root.Instance.Text.GetText("STR_AB_DOWNLOAD_ERROR"), () =>
					{
						canStartDownloading = true;
						downloadInProgress = false;
					}, true, MessageController.FontType.NORMAL);
					continue;
				}


				// Download asset bundiles
				downloadInProgress = true;
				// Success sets downloaded and ends the loop. Failure clears downloadInProgress and
				// waits for the error box before the next attempt.
				downloadCoroutine  = StartInitialAssetBundlesDownloadingCoroutine(
					(List<string> updatedFiles) =>
					{
						App.Vis.LevelLoadingVisual.Init(true, false, true, false);

						downloadInProgress = false;
						downloaded = true;
					},
					(List<string> failedAbs) =>
					{
						canStartDownloading = false;
						downloaded = false;
						UiMessageBox.OpenMessage(string.Empty, Root.Instance.Text.GetText("STR_AB_DOWNLOAD_ERROR"), () =>
						{
							canStartDownloading = true;
						}, true, MessageController.FontType.NORMAL);

						downloadInProgress = false;
					},
					onProgress,
					FilesInParallelDownload()											
				);

				StartCoroutine(downloadCoroutine);

				while (downloadInProgress)
				{
					yield return 0;
				}

				// The duration is measured from before the first attempt, so it includes retries
				// and time spent in error boxes.
				if (downloaded)
				{
					float downloadDurationSec = Time.realtimeSinceStartup - downloadRealTimeStart;
					AnalyticsManager.Instance.Track("asset_bundle_fg_download_finished", 
						new Dictionary<string, object> { { "download_duration", downloadDurationSec } });
					
					break;
				}
			}
		}

		/// <summary>
		/// Returns 2 concurrent bundle downloads when the "ab_parallel_download" experiment passes,
		/// otherwise 1.
		/// </summary>
		private int FilesInParallelDownload()
		{
			return Root.Instance.Experimentation.Passes("ab_parallel_download") ? 2 : 1;
		}

		/// <summary>
		/// Downloads the next group once with no retries. Success and failure both just end the
		/// wait, then the camera is destroyed and onFinished runs.
		/// </summary>
		public IEnumerator StartAssetBundleDownloadInBackground(Action onFinished)
		{
			AnalyticsManager.Instance.Track("asset_bundle_bg_download_started");
				
			bool downloadingInProgress = true;

			// The camera is marked DontDestroyOnLoad so it survives scene loads until the pass
			// ends or a foreground pass destroys it.
			var cam = Root.Instance.Res.Instantiate(res.LoadPrefab(ActivityPrefab), true);
			cam.name = TagForActivityCamera;
			cam.transform.position = Vector3.zero;

			GameObject.DontDestroyOnLoad(cam);

			// Removes the foreground time-out handler, so a time-out here no longer stops all
			// downloads or opens an error box.
			res.ABundles.TimeOut = null;

			downloadInBgCoroutine = StartInitialAssetBundlesDownloadingCoroutine(
				(List<string> downloadedAB) =>
				{
					downloadingInProgress = false;
				},
				(List<string> failedAB) =>
				{
					downloadingInProgress = false;
				},
				(progress) =>
				{}, FilesInParallelDownload(), false
			);
			StartCoroutine(downloadInBgCoroutine);

			while (downloadingInProgress)
			{
				yield return 0;
			}

			GameObject.Destroy(cam);

			AnalyticsManager.Instance.Track("asset_bundle_bg_download_finished");

			// For the pass started by Download, this restores the resolver saved before the swap.
			onFinished();
		}

		/// <summary>
		/// Waits for DownloadAllAssetBundles, which reports the updated and failed bundle names
		/// through callbacks. Any failed name calls onFailed. Otherwise the updatables run when
		/// something changed, and then onFinished gets the updated list, which may be null or
		/// empty.
		/// </summary>
		private IEnumerator StartInitialAssetBundlesDownloadingCoroutine(Action<List<string>> onFinished, 
			Action<List<string>> onFailed, Action<DownloadAllABProgress> onProgress, int parallelDownloads = 1, bool useConditions = true)
		{
			List<string> updatedAbs = null;
			List<string> failedAbs = null;

			yield return StartCoroutine(Root.Instance.Res.ABundles.DownloadAllAssetBundles(
							(List<string> abUpdatedList) => { updatedAbs = abUpdatedList; },
							(List<string> abFailedList) => { failedAbs = abFailedList; },
							onProgress,
							parallelDownloads
							));

			if (failedAbs != null && failedAbs.Count > 0)
			{
				if (onFailed != null) onFailed(failedAbs);
			}
			else
			{
				// Load indices data, initialize assets
				if (updatedAbs != null && updatedAbs.Count > 0)
				{
					for (int i = 0; i < Updatables.Count; i ++)
						yield return StartCoroutine(Updatables[i].UpdateMe());
				}

				if (onFinished != null) onFinished(updatedAbs);
			}
		}
	}
}
