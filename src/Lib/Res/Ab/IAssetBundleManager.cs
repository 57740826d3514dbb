using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Res.Ab
{
    public interface IAssetBundleManager
    {
        Dictionary<string, AssetBundleExternalInfo> AssetBundleExternalInfo { get; }
        /// <summary>
        /// This is settable and can be swapped at runtime. GetAssetBundlesForUpdate takes its own
        /// optional resolver separately.
        /// </summary>
        IDownloadGroupResolver DownloadGroupResolver { get; set; }
        IAssetBundlesDownloader AssetBundlesDownloader { get; set; }

        /// <summary>
        /// Triggers when some activity takes too much time. The action parameter is the URL of asset bundle.
        /// </summary>
        Action<string> TimeOut { get; set; }

        /// <summary>
        /// If no version of asset bundles are present on device, this property always returns null!
        /// </summary>
        AssetBundleManifest Manifest { get; }

        /// <summary>
        /// If a manifest is already downloaded, no further download is started.
        /// </summary>
        void DownloadManifest(Action onFinished, Action<string> onFailed);

        /// <summary>
        /// This returns an IEnumerator for the caller to drive, while DownloadManifest is a plain
        /// void call.
        /// </summary>
        IEnumerator DownloadExternalInfo(Action onFinished, Action<string> onFailed);

        /// <summary>
        /// Downloads latest version of asset bundle list provided by the server.
        /// Result is stored in persistent data path, but does not overwrite asset bundles in StreamingAssets.
        /// Data path version is considered newer and resource manager will try to load asset bundles from persistent data path first if Platform.DataPathSearch is set to true.
        /// </summary>
        /// <param name="onFinished">Callback when download is finished successfully</param>
        /// <param name="onFailed">Callback when download fails</param>
        IEnumerator DownloadAssetBundleVersionsList(Action onFinished, Action<string> onFailed);


        /// <summary>
        /// Downloads all present asset bundles, but without overwriting 
        /// </summary>
        /// <param name="onFinished">Callback when download is finished successfully</param>
        /// <param name="onFailed">Callback when download fails with the list of failed asset bundle names parameter.</param>
        /// <param name="onProgress">Callback to report on download progress</param>
        /// <param name="parallelDownloads">Max parallel downloads</param>
        IEnumerator DownloadAllAssetBundles(Action<List<string>> onFinished, Action<List<string>> onFailed, Action<DownloadAllABProgress> onProgress, int parallelDownloads = 1);

        /// <summary>
        /// Unlike DownloadAllAssetBundles, failure here is a single string, not a list of bundle
        /// names.
        /// </summary>
        IEnumerator DownloadAllAssetBundlesFromGroup(int group, Action<List<string>> onFinished, Action<string> onFailed);

        /// <summary>
        /// Loads asset bundle with the specified name.
        /// </summary>
        /// <param name="name">Name of the asset bundle. It can be with or without extension. Compatible with full path and relative path.</param>
        /// <param name="onFinished">Returns asset bundle or null if it couldn't load it.</param>
        void LoadBundle(string name, Action<AssetBundle> onFinished, Action<string> onFailed, Action<string, float> onProgress = null, bool cache = true, bool onlyIfCached = true);
        /// <summary>
        /// This is the IEnumerator form of LoadBundle, with the same parameters and the same
        /// defaults, cache true and onlyIfCached true.
        /// </summary>
        IEnumerator LoadBundleCoroutine(string name, Action<AssetBundle> onFinished, Action<string> onFailed, Action<string, float> onProgress = null, bool cache = true, bool onlyIfCached = true);

        /// <summary>
        /// useAsync defaults to false and cache to true, so a bare call gives a non-async load that
        /// is cached.
        /// </summary>
        IEnumerator LoadAssetFromAssetBundleCoroutine<T>(string bundleName, string assetName, Action<T> onFinished, Action<string> onFailed, Action<string, float> onProgress = null, bool useAsync = false, bool cache = true) where T : UnityEngine.Object;

        /// <summary>
        /// Also removes it from cache
        /// </summary>
        /// <param name="name">Name of the asset bundle. It can be with or without extension. Compatible with full path and relative path.</param>
        void UnloadBundle(string name, bool allObjects);
        /// <summary>
        /// Unlike UnloadBundle, allObjects has a default of true here, so a bare call passes true.
        /// </summary>
        void UnloadAllBundles(bool allObjects = true);
        void StopAllDownloads();
        bool CleanBundleCache();
        /// <summary>
        /// result is an out parameter, so every implementation must assign it before returning,
        /// even when it returns false.
        /// </summary>
        bool ExistsAssetBundle(string resourceName, out AssetBundleResult result, bool assetBundleOnly = false);
        bool IsAssetBundleCached(string abName);
        /// <summary>
        /// resolver defaults to null and is separate from the DownloadGroupResolver property.
        /// </summary>
        List<string> GetAssetBundlesForUpdate(IDownloadGroupResolver resolver = null);
        void PrintAssetBundles();
        void PrintAssetsInAssetBundle(AssetBundle bundle);
    }
}
