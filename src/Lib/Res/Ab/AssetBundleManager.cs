/*
 * Loads Unity asset bundles from a server root and tracks which ones are cached, loaded or still
 * downloading. Callers go in order. Init sets the root URL, app code and platform folder, and
 * DownloadAssetBundleVersionsList resolves assetBundleCode from the root version file.
 * DownloadExternalInfo then fills bundle sizes and asset lists, and DownloadManifest loads the
 * main manifest and the list of bundle names. After that, LoadBundleCoroutine serves every bundle
 * load: it fetches dependencies first, shares one WWW among callers of the same name through
 * activeWWWRequests, and keeps finished bundles in assetBundleRefs until UnloadBundle. Update
 * checks the active requests each frame for progress and stalls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Dbg;
using System.Linq;
using Newtonsoft.Json;

namespace Lib.Res.Ab
{
    /// <summary>
    /// http://blogs.unity3d.com/2014/06/03/unity5-assetbundle-changes-what-you-need-to-know/
    /// http://docs.unity3d.com/Manual/PlatformDependentCompilation.html
    /// Asset bundle basic architecture
    /// -root version file shared across multiple apps
    /// -asset bundle version file filtering which versions app can access
    /// -external info file for asset bundles - contains information about asset bundle content and sizes
    /// -manifest asset bundle
    /// -asset bundles which represent group of assets
    /// -sub manifest asset bundle manifests for asset bundles which contains information
    ///  about all assets stored in ab
    /// </summary>



    public class AssetBundleManager : MonoBehaviour, IAssetBundleManager
    {

        #region CLASS_FIELDS

        private BaseLog log;

        /// <summary>
        /// Filled from the root version file, it maps each app code to its allowed bundle codes and
        /// yields the code kept in assetBundleCode, which stays -1 until then.
        /// </summary>
        private VersionCompatibility versionCompatibility;
        /// <summary>
        /// Name of the main asset bundle manifest - manifest that contains information about all asset bundles
        /// </summary>
        private string mainAssetBundleManifestName = "assetbundlemanifest";
        /// <summary>
        /// Init sets this to the platform folder name, so the main manifest is fetched as a file
        /// named like the folder, e.g. url/code/Android/Android.
        /// </summary>
        private string mainAssetBundleManifestFileName;
        /// <summary>
        /// Name of the file which contains information about asset bundles
        /// </summary>
        private string externalInfoFileName = "externalabinfo.json";
        /// <summary>
        /// Unity platform keyword which represents device on which app is running
        /// </summary>
        private string targetPlatformFolder;
        /// <summary>
        /// Asset bundle root
        /// </summary>
        private string url;
        /// <summary>
        /// Id of the app
        /// </summary>
        private int appCode;
        /// <summary>
        /// Code of the asset bundle root
        /// </summary>
        private int assetBundleCode = -1;
        /// <summary>
        /// Unity asset bundle manifest
        /// </summary>
        private AssetBundleManifest assetBundleManifest;
        /// <summary>
        /// Array of available asset bundles
        /// </summary>
        private string[] assetBundles;
        /// <summary>
        /// Dictionary with information about asset bundles
        /// </summary>
        private Dictionary<string, AssetBundleExternalInfo> assetBundleExternalInfos;
        /// <summary>
        /// List of asset bundle loaders - store its result
        /// </summary>
        private List<WWWInternal> activeWWWRequests = new List<WWWInternal>();
        /// <summary>
        /// Dictionary containing assets stored in asset bundle
        /// Key is asset bundle name and value is AssetBundleContent with asset names
        /// </summary>
        private Dictionary<string, AssetBundleContent> assetBundleContents = new Dictionary<string, AssetBundleContent>();
        /// <summary>
        /// Dictionary for storing loaded dependencies for asset bundles
        /// </summary>
        private Dictionary<string, AssetBundleRef> assetBundleRefs = new Dictionary<string, AssetBundleRef>();
        /// <summary>
        /// List of asset bundle names required when unloading asset bundle
        /// </summary>
        private List<string> bundleAndDependencies = new List<string>();
        /// <summary>
        /// List of cached asset bundle loads
        /// </summary>
        private List<KeyValuePair<string, Action<AssetBundle>>> waitingWWWRequests = new List<KeyValuePair<string, Action<AssetBundle>>>();

        #endregion

        #region PROPERTIES

        public IAssetBundlesDownloader AssetBundlesDownloader { get; set; }

        /// <summary>
        /// GetAssetBundlesForUpdate uses this whenever no resolver is passed in, and so does
        /// DownloadAllAssetBundles, so it must be set before either runs.
        /// </summary>
        public IDownloadGroupResolver DownloadGroupResolver { get; set; }

        /// <summary>
        /// Null until DownloadManifest has loaded the main manifest bundle.
        /// </summary>
        public AssetBundleManifest Manifest { get { return assetBundleManifest; } }

        /// <summary>
        /// Null until DownloadExternalInfo runs; keys are lower-cased bundle names and values carry
        /// each bundle's size and asset list.
        /// </summary>
        public Dictionary<string, AssetBundleExternalInfo> AssetBundleExternalInfo
        {
            get
            {
                return assetBundleExternalInfos;
            }
        }

        /// <summary>
        /// Update raises this with the request URL on every frame in which a download has made no
        /// progress for over ten seconds.
        /// </summary>
        public Action<string> TimeOut { get; set; }

        #endregion

        /// <summary>
        /// Coroutines and Update need a live MonoBehaviour, so the manager is hosted on a new
        /// GameObject of its own.
        /// </summary>
        public static AssetBundleManager CreateInstance()
        {
            GameObject abMng = new GameObject("AssetBundleManager");
            return abMng.AddComponent<AssetBundleManager>();
        }

        /// <summary>
        /// Must run before any other call, because it creates the logger every method writes to and
        /// fixes the URL parts all downloads use.
        /// </summary>
        public void Init(string url, int appCode)
        {
            log = Logging.Get("assetBundleManager");
            this.url = url;
            this.appCode = appCode;
            // Null on any platform the switch doesn't list, the editor players included.
            targetPlatformFolder = GetCurrentPlatformFolderForAssetBundles();

            mainAssetBundleManifestFileName = targetPlatformFolder;
        }

        public void PrintAssetBundles()
        {
            // string.Join throws on a null array, so this works only after DownloadManifest has
            // filled assetBundles.
            log.Warning("AssetBundleManager - List of asset bundles " + Environment.NewLine
                + string.Join(Environment.NewLine, assetBundles));
        }

        public void PrintAssetsInAssetBundle(AssetBundle bundle)
        {
            log.Warning("AssetBundleManager - List of asset in asset budle " + bundle.name +
                Environment.NewLine + string.Join(Environment.NewLine, bundle.GetAllAssetNames()));
        }

        /// <summary>
        /// Check if resource name can be found among asset bundles or in asset bundle contents
        /// </summary>
        public bool ExistsAssetBundle(string resourceName, out AssetBundleResult result, bool assetBundleOnly = false)
        {
            result = null;
            //ab manifest hasn't been downloaded yet
            if (assetBundles == null)
            {
                return false;
            }

            // An exact match on the manifest's bundle names is tried first, e.g. "ui" finds bundle
            // "ui" even if some asset path also ends in "ui".
            int index = Array.IndexOf(assetBundles, resourceName);
            if (index != -1)
            {
                // Cached covers the bundle and all of its dependencies together, and needs the
                // manifest to be loaded.
                result = new AssetBundleResult()
                {
                    BundleName = assetBundles[index],
                    AssetName = resourceName,
                    Cached = IsAssetBundleCached(assetBundles[index])
                };
                return true;
            }
            else if (!assetBundleOnly)
            {
                // Otherwise each bundle's asset list is searched for a name ending in
                // resourceName, ignoring case, so "hero.prefab" matches
                // "assets/prefabs/hero.prefab"; the first bundle met in dictionary order wins.
                foreach (var item in assetBundleContents)
                {
                    index = Array.FindIndex(item.Value.AssetNames, x => x.EndsWith(resourceName, StringComparison.InvariantCultureIgnoreCase));
                    if (index != -1)
                    {
                        result = new AssetBundleResult() { BundleName = item.Key, AssetName = item.Value.AssetNames[index],
                            Cached = IsAssetBundleCached(item.Key) };
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A bundle counts as cached only when it and every one of its dependencies are in Unity's
        /// cache at the hash the manifest lists.
        /// </summary>
        public bool IsAssetBundleCached(string abName)
        {
            var dependencies = assetBundleManifest.GetAllDependencies(abName);
            // bundleAndDependencies is a shared scratch list that is cleared and refilled on each
            // call.
            bundleAndDependencies.Clear();
            bundleAndDependencies.Capacity = 1 + dependencies.Count();
            bundleAndDependencies.Add(abName);
            bundleAndDependencies.AddRange(dependencies);

            // Each cache lookup uses the URL url/platform/code/name together with that bundle's
            // manifest hash.
            string dataFolder = Extensions.Combine(new[] { url, targetPlatformFolder, assetBundleCode.ToString() });
            for (int i = 0; i < bundleAndDependencies.Count; i++)
            {
                string urlPath = Extensions.Combine(new[] { dataFolder, bundleAndDependencies[i] });
                var hash = assetBundleManifest.GetAssetBundleHash(bundleAndDependencies[i]);
                if (!Caching.IsVersionCached(urlPath, hash))
                {
                    // One missing bundle or dependency is enough to report the whole bundle as not
                    // cached.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns an empty list before the manifest is loaded; otherwise returns, in manifest
        /// order, the bundles not yet cached that the resolver allows.
        /// </summary>
        public List<string> GetAssetBundlesForUpdate(IDownloadGroupResolver forcedResolver = null)
        {
            List<string> result = new List<string>();
            if (assetBundles == null)
            {
                return result;
            }

            // A forced resolver overrides the configured DownloadGroupResolver for this call only.
            IDownloadGroupResolver dwResolver = forcedResolver ?? this.DownloadGroupResolver;

            for (int i = 0; i < assetBundles.Length; i++)
            {
                if (!IsAssetBundleCached(assetBundles[i]) && dwResolver.CanBeDownloaded(assetBundles[i]))
                {
                    result.Add(assetBundles[i]);
                }
            }
            return result;
        }

        public IEnumerator DownloadAllAssetBundlesFromGroup(int group, Action<List<string>> onFinished, Action<string> onFailed)
        {
            // Group files sit at url/code/platform/Group_N, e.g. Group_2 for group 2.
            string separateFileurl = Extensions.Combine(new[] { url, assetBundleCode.ToString(), targetPlatformFolder, "Group_" + group });
            using (WWW www = new WWW(separateFileurl))
            {
                List<string> downloadedAbs = new List<string>();
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    onFailed("AssetBundleManager.DownloadAllAssetBundlesFromGroup() from + " + www.url + " " + www.error);
                    yield break;
                }

                // One group file holds several bundles back to back; each slice is loaded as its
                // own bundle, and the bundles stay loaded, kept in assetBundleRefs.
                var bytes = IOUtils.SplitFile(www.bytes);

                for (int i = 0; i < bytes.Count; i++)
                {
                    // Loading from memory bypasses Unity's download cache; the bundle stays loaded
                    // and is recorded in assetBundleRefs by name.
                    AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromMemoryAsync(bytes[i]); //Load all asset bundles in group file 
                    yield return bundleRequest;
                    downloadedAbs.Add(bundleRequest.assetBundle.name);
                    // The indexer replaces any entry of the same name, and the hash falls back to
                    // a default Hash128 when no manifest is loaded.
                    assetBundleRefs[bundleRequest.assetBundle.name] = new AssetBundleRef(bundleRequest.assetBundle.name, assetBundleManifest == null ? new Hash128() : assetBundleManifest.GetAssetBundleHash(bundleRequest.assetBundle.name), bundleRequest.assetBundle);
                }
                // onFinished receives the bundle names in the order they appear in the group file.
                if (onFinished != null)
                {
                    onFinished(downloadedAbs);
                }
            }
        }

        /// <summary>
        /// Download all available asset bundles from server
        /// </summary>
        public IEnumerator DownloadAllAssetBundles(Action<List<string>> onFinished, Action<List<string>> onFailed, Action<DownloadAllABProgress> onProgress, int parallelDownloads = 1)
        {
            // Without the manifest there is nothing to compare, so onFailed gets an empty list and
            // onFinished is not called.
            if (assetBundles == null)
            {
                log.Error("AssetBundleManager.DownLoadAllAssetBundles() assetBundles list is null - probably failed when downloading ab manifest");
                if (onFailed != null)
                {
                    onFailed(new List<string>());
                }
                yield break;
            }
            DownloadAllABProgress downloadProgress = new DownloadAllABProgress();
            // Only bundles that are not yet cached and that DownloadGroupResolver allows are
            // fetched.
            List<string> absForUpdate = GetAssetBundlesForUpdate();

            List<string> updatedAbs = new List<string>();
            List<string> failedAbs = new List<string>();

            // The total size comes from the external info, so DownloadExternalInfo must have run
            // and hold an entry for each of these bundles, or the indexer throws.
            absForUpdate.ForEach(x => downloadProgress.TotalBytesToDowload += assetBundleExternalInfos[x].Size);

            downloadProgress.CurrentABIndex = 0;
            downloadProgress.BytesDownloaded = 0;
            downloadProgress.TotalABCount = absForUpdate.Count;

            // downloadingAB holds the names still in flight, and its count limits how many
            // downloads run at once.
            List<string> downloadingAB = new List<string>();

            for (int i = 0; i < absForUpdate.Count; i++)
            {
                string abName = absForUpdate[i];
                downloadingAB.Add(abName);
                long abSize = assetBundleExternalInfos[abName].Size;
                downloadProgress.LastABProgress = 0f;

                // Each bundle loads with cache on and onlyIfCached off, so LoadFromCacheOrDownload
                // stores it in Unity's cache.
                var task = StartCoroutine(LoadBundleCoroutine(abName, ab =>
                
                    {
                        if (ab == null)
                        {
                            failedAbs.Add(abName);

                            // Remove returns true only the first time, so a bundle's size and
                            // index are counted once however many callbacks report it.
                            if (downloadingAB.Remove(abName))
                            {
                                // A failed bundle still counts its full size as done, so
                                // BytesDownloaded reaches TotalBytesToDowload once every bundle
                                // has finished either way.
                                downloadProgress.BytesDownloaded += abSize;
                                downloadProgress.CurrentABIndex += 1;
                            }
                        }
                        else
                        {
                            // The download is already in Unity's cache, so the loaded bundle and
                            // its objects are released at once; later loads read it from the
                            // cache.
                            UnloadBundle(abName, true);
                            updatedAbs.Add(abName);

                            if (downloadingAB.Remove(abName))
                            {
                                downloadProgress.BytesDownloaded += abSize;
                                downloadProgress.CurrentABIndex += 1;
                            }
                        }
                    }, message =>
                    {
                        failedAbs.Add(abName);
                        if (downloadingAB.Remove(abName))
                        {
                            downloadProgress.BytesDownloaded += abSize;
                            downloadProgress.CurrentABIndex++;
                        }
                    },
                    (name, progress) =>
                    {
                        downloadProgress.ABName = name;
                        // LastABProgress keeps the previous value; if progress drops, as when a
                        // new bundle starts at 0.1 after one ended at 1.0, it resets to 0.
                        downloadProgress.LastABProgress = downloadProgress.ABProgress;
                        downloadProgress.ABProgress = progress;
                        downloadProgress.CurrentABBytes = abSize;
                        if (downloadProgress.ABProgress < downloadProgress.LastABProgress)
                            downloadProgress.LastABProgress = 0f;
                        // onProgress is called without a null check, so callers must pass one.
                        onProgress(downloadProgress);
                    },
                        true,false));


                // Waits on the last started coroutine until fewer than parallelDownloads are in
                // flight; with 1, each bundle finishes before the next starts, and with 3 the loop
                // runs ahead until three are active.
                while (downloadingAB.Count >= parallelDownloads)
                {
                    yield return task;
                }
            }
            // The last bundles may still be in flight when more than one download runs at once.
            while (downloadingAB.Count > 0)
            {
                yield return null;
            }

            // onFailed gets the failed names before onFinished gets the updated ones, and both can
            // be called in one run.
            if (failedAbs.Count > 0 && onFailed != null)
            {
                onFailed(failedAbs);
            }
            if (onFinished != null)
            {
                onFinished(updatedAbs);
            }
        }

        /// <summary>
        /// Loads the asset as T from whichever bundle lists it, through LoadBundleCoroutine with
        /// onlyIfCached left at true, so a bundle not yet cached fails.
        /// </summary>
        public IEnumerator LoadAssetFromAssetBundleCoroutine<T>(string bundleName, string assetName, 
            Action<T> onFinished, Action<string> onFailed, Action<string, float> onProgress = null, bool useAsync = false, bool cache = true) where T : UnityEngine.Object
        {
            //asset names can start with a path in format: Assets/...
            int index = assetName.LastIndexOf('/');
            if (index != -1)
            {
                // For example, "Assets/Art/hero.png" becomes "hero.png".
                assetName = assetName.Substring(index + 1);
            }

            AssetBundleRequest request = null;

            // If a bundle's asset list holds the exact short name, that bundle replaces
            // bundleName; otherwise the caller's bundleName is used.
            foreach (var item in assetBundleContents)
            {
                if (item.Value.AssetNames.Contains(assetName))
                {
                    bundleName = item.Key;
                    break;
                }
            }

            // The bundle callbacks run inside this nested coroutine, so when it returns, request
            // is either set or still null.
            yield return StartCoroutine(LoadBundleCoroutine(bundleName, assetBundle =>
                {
                    Debug.Log("LB: " + bundleName + " " +  assetName);

                    // Contains checks the short name against the bundle; a miss is reported
                    // through onFailed, and the log lists the bundle's full assets.
                    bool contains = assetBundle.Contains(assetName);
                if (contains)
                {
                    if (useAsync)
                    {
                        // The async request is only started here; it is awaited and handed to
                        // onFinished after the bundle coroutine returns.
                        request = assetBundle.LoadAssetAsync(assetName, typeof(T));

                    }
                    else
                    {
                        request = null;
                            // On the synchronous path onFinished fires right here, and request
                            // stays null so the code after the bundle load does nothing more.
                            T asset = assetBundle.LoadAsset(assetName, typeof(T)) as T;
                        onFinished(asset);
                    }
                }
                else
                {
                    log.Error("ABManager.LoadAssetFromAssetBundleCoroutine() no asset: " + assetName + " found in assetBundle " + bundleName);
                    log.Error("List of assets " + string.Join(", ", assetBundle.GetAllAssetNames()));
                    if (onFailed != null)
                    {
                        onFailed("Cannot load asset");
                    }
                }

            }, error =>
            {

                    if (onFailed != null)
                {
                    onFailed(error);
                }

            }, (name, progress) =>
            {
                if (onProgress != null)
                {
                    onProgress(name, progress);
                }
            }, cache));

            // Null when loading was synchronous or failed.
            if (request != null)
            {
                yield return request;
                onFinished(request.asset as T);
            }
        }

        /// <summary>
        /// Starts LoadBundleCoroutine without waiting; onlyIfCached defaults to true here as well,
        /// so an uncached bundle fails unless false is passed.
        /// </summary>
        public void LoadBundle(string name, Action<AssetBundle> onFinished, Action<string> onFailed, Action<string, float> onProgress = null, bool cache = true, bool onlyIfCached = true)
        {
            StartCoroutine(LoadBundleCoroutine(name, onFinished, onFailed, onProgress, cache, onlyIfCached));
        }

        /// <summary>
        /// Loads root version file and resolves asset bundle code for the app
        /// </summary>
        public IEnumerator DownloadAssetBundleVersionsList(Action onFinish, Action<string> onFailed)
        {
            // The version file sits at the root, outside any code or platform folder.
            string versionFileUrl = Extensions.Combine(new[] { url, "VersionCompatibility.txt" });
            using (WWW www = new WWW(versionFileUrl))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    onFailed("AssetBundleManager.DownloadAssetBundleVersionsList() from + " + www.url + " " + www.error);
                    yield break;
                }

                versionCompatibility = new VersionCompatibility(log);
                StringReader reader = new StringReader(www.text);
                string line;
                // Each line reads appCode-bundleCodes, e.g. "12-3,4" maps app 12 to bundle codes 3
                // and 4.
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split('-');
                    int lineAppCode;
                    // Any line whose first part isn't an integer, a blank line included, stops
                    // parsing and calls onFailed.
                    if (!int.TryParse(parts[0], out lineAppCode))
                    {
                        string appCodeError = "ABManager.DownloadAssetBundleVersionsList() couldn't parse app code from " + www.url;
                        log.Error(appCodeError);
                        onFailed(appCodeError);
                        yield break;
                    }

                    List<int> abCodes = new List<int>();
                    foreach (string codeStr in parts[1].Split(','))
                    {
                        int code;
                        // One unparsable code fails the whole file and leaves assetBundleCode
                        // unchanged.
                        if (!int.TryParse(codeStr, out code))
                        {
                            string abCodeError = "ABManager.DownloadAssetBundleVersionsList() couldn't parse ab codes from " + url + " on line " + line;
                            log.Error(abCodeError);
                            onFailed(abCodeError);
                            yield break;
                        }
                        abCodes.Add(code);
                    }
                    versionCompatibility.List.Add(lineAppCode, abCodes);
                }
            }

            // A key of -1 means no usable code was found, and the value then carries the message
            // passed to onFailed.
            KeyValuePair<int, string> abCodeResult = versionCompatibility.GetAssetBundleCodeFor(appCode);
            assetBundleCode = abCodeResult.Key;
            if (assetBundleCode != -1)
            {
                if (onFinish != null)
                {
                    onFinish();
                }
            }
            else
            {
                onFailed(abCodeResult.Value);
            }
        }

        /// <summary>
        /// Loads external info file
        /// </summary>
        public IEnumerator DownloadExternalInfo(Action onFinished, Action<string> onFailed)
        {
            // Needs assetBundleCode from DownloadAssetBundleVersionsList; before that, the path
            // holds -1.
            string externalFileUrl = Extensions.Combine(new[] { url, assetBundleCode.ToString(), targetPlatformFolder, externalInfoFileName });
            using (WWW www = new WWW(externalFileUrl))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    onFailed("AssetBundleManager.DownloadExternalInfo() from + " + www.url + " " + www.error);
                    yield break;
                }
                var info = JsonConvert.DeserializeObject<Dictionary<string, AssetBundleExternalInfo>>(www.text, new JsonSerializerSettings());
                // Both dictionaries are rebuilt from scratch, dropping any contents filled
                // earlier, e.g. by DownloadSubManifestsCoroutine.
                assetBundleExternalInfos = new Dictionary<string, AssetBundleExternalInfo>();
                assetBundleContents = new Dictionary<string, AssetBundleContent>();
                foreach (var item in info)
                {
                    // Keys are lower-cased to match the manifest's bundle names; two keys that
                    // differ only in case make Add throw.
                    string abName = item.Key.ToLower();
                    assetBundleExternalInfos.Add(abName, item.Value);
                    // These asset lists seed assetBundleContents, which ExistsAssetBundle and
                    // LoadAssetFromAssetBundleCoroutine search.
                    assetBundleContents.Add(abName, new AssetBundleContent(item.Value.Assets.ToArray()));
                }

                if (onFinished != null)
                {
                    onFinished();
                }
            }
        }

        /// <summary>
        /// The manifest bundle is fetched with a plain WWW rather than from cache, and without
        /// requiring a cached copy, since its Cached flag is never set.
        /// </summary>
        public void DownloadManifest(Action onFinished, Action<string> onFailed)
        {
            LoadBundle(mainAssetBundleManifestFileName, ab =>
            {
                if (ab != null)
                {
                    // Unloading the bundle with false leaves loaded objects alive, so this
                    // AssetBundleManifest stays usable afterwards.
                    assetBundleManifest = ab.LoadAsset<AssetBundleManifest>(mainAssetBundleManifestName);
                    assetBundles = assetBundleManifest.GetAllAssetBundles();
                    ab.Unload(false);
                    UnloadBundle(mainAssetBundleManifestName, false);
                    // onFinished must be non-null, and it runs before the bundle list is logged.
                    onFinished();
                    PrintAssetBundles();
                }
            }, value => { onFailed(value); }, null, false, false);
        }

        /// <summary>
        /// Loads each bundle's .manifest bundle in turn and replaces that bundle's asset list with
        /// the names it holds; each load finishes before i advances, so the callbacks see the right
        /// index.
        /// </summary>
        private IEnumerator DownloadSubManifestsCoroutine(Action onFinished, Action<string> onFailed)
        {
            List<string> downloadedSubManifets = new List<string>();
            List<string> failedSubManifests = new List<string>();
            for (int i = 0; i < assetBundles.Length; i++)
            {
                yield return StartCoroutine(LoadBundleCoroutine(assetBundles[i] + ".manifest", (subManifest) =>
                {
                    assetBundleContents.Remove(assetBundles[i]);
                    assetBundleContents.Add(assetBundles[i], new AssetBundleContent(subManifest.GetAllAssetNames()));
                    subManifest.Unload(false);
                    downloadedSubManifets.Add(assetBundles[i]);
                }, message =>
                {
                    failedSubManifests.Add(assetBundles[i]);
                }));
            }
            // Every sub manifest has to load for onFinished to run; any failure sends the list of
            // failed names to onFailed instead.
            if (downloadedSubManifets.Count == assetBundles.Length)
            {
                onFinished();
            }
            else
            {
                onFailed("Couldn't download submanifests " + Extensions.JoinToString(failedSubManifests));
            }
        }

        /// <summary>
        /// Every load path goes through here: it checks the name, returns an already loaded bundle,
        /// or else joins or starts a WWW download after loading dependencies, then records the
        /// bundle in assetBundleRefs.
        /// </summary>
        public IEnumerator LoadBundleCoroutine(string name, Action<AssetBundle> onFinished, Action<string> onFailed, Action<string, float> onProgress = null, bool cache = true, bool onlyIfCached = true)
        {
            AssetBundleResult result;
            // Only exact bundle names count here; asset-name matching is turned off. The main
            // manifest is the one bundle that the manifest's own list cannot name, on the first
            // download as on each later one.
            bool resourceFound = ExistsAssetBundle(name, out result, true);
            if (name == mainAssetBundleManifestFileName)
            {
                resourceFound = true;
                result = new AssetBundleResult() { BundleName = name, AssetName = name };
            }

            if (resourceFound == false)
            {
                log.Error("ABManager.LoadBundleCoroutine() can't load ab, it's not on server yet " + name);
                if (onFailed != null)
                {
                    onFailed("Can't load Ab");
                }
                yield break;
            }

            // Cached comes from IsAssetBundleCached, and the main manifest's result never sets it,
            // so its loads have to pass onlyIfCached false.
            if (onlyIfCached && result.Cached == false)
            {
                log.Error("ABManager.LoadBundleCoroutine() ab is not cached, and we require from cache " + name);
                if (onFailed != null)
                {
                    onFailed("Can't load Ab");
                }
                yield break;
            }

            // An already loaded bundle is handed back without any download, and with onFinished
            // null the call just ends.
            if (assetBundleRefs.ContainsKey(name))
            {
                if (onFinished != null)
                {
                    if (assetBundleRefs[name].AssetBundle == null)
                    {
                        log.Error("ABManager.LoadBundleCoroutine() cached ab is null " + name);
                        if (onFailed != null)
                        {
                            onFailed("Can't load Ab");
                        }
                        yield break;
                    }
                    else
                    {
                        onFinished(assetBundleRefs[name].AssetBundle);
                    }
                }
                yield break;
            }

            //Create WWW request on url with file name
            //We can pid one bundle from multiple assets bundles
            WWW www = null;
            var internalRequest = activeWWWRequests.Find(x => x.Name == name);

            if (internalRequest == null)
            {
                // Dependencies load one after another before the bundle itself, each with cache
                // and onlyIfCached left at true; a failed dependency is only logged and the bundle
                // still downloads.
                var dependencies = assetBundleManifest == null ? new string[0] : assetBundleManifest.GetAllDependencies(name);
                foreach (var item in dependencies)
                {
                    yield return StartCoroutine(LoadBundleCoroutine(item, ab => { }, dependence =>
                    {
                        Log.Error("Dependence " + item + " failed for bundle " + name);
                    }));
                }

                string resUrl = Extensions.Combine(new[] { url, assetBundleCode.ToString(), targetPlatformFolder, name });
                // Without a manifest, as when loading the manifest itself, the hash is a default
                // Hash128.
                var hash = assetBundleManifest == null ? new Hash128() : assetBundleManifest.GetAssetBundleHash(result.BundleName);
                www = CreateWWWRequest(resUrl, hash, cache);

                if (www == null)
                {
                    log.Error("ABManager.LoadBundleCoroutine() Uri isn't valid " + resUrl);
                    if (onFailed != null)
                    {
                        onFailed("Can't create WWW request");
                    }
                    yield break;
                }
                internalRequest = new WWWInternal(www, name, onProgress);
                internalRequest.Name = name;
                internalRequest.ProgressAction = onProgress;
                activeWWWRequests.Add(internalRequest);
            }
            else // bundle is currently being downloaded
            {
                www = internalRequest.WWW;

                if (www == null)
                {
                    log.Error("ABManager.LoadBundleCoroutine() The same request has been already started but the www object is already null ");
                    if (onFailed != null)
                    {
                        onFailed("Can't create WWW request");
                    }
                    yield break;
                }

                if (internalRequest.Disposed)
                {
                    log.Error("ABManager.LoadBundleCoroutine() The same request has been already started but the www object is already disposed. " + name + " cache " + cache);
                    if (onFailed != null)
                    {
                        onFailed("Can't create WWW request");
                    }
                    yield break;
                }
            }

            // A joining caller may find the WWW already done, and then there is nothing to wait
            // for.
            if (www.keepWaiting)
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error) == false)
                {
                    // onFailed gets the bundle name rather than the error text, which OnError
                    // logs.
                    OnError(www, name, onFailed);
                    www.Dispose();

                    // Every in-flight entry for this name is dropped, so the next call starts a
                    // new download.
                    var cachedRequests = activeWWWRequests.FindAll(x => x.Name == name);

                    for (int i = 0; i < cachedRequests.Count; i++)
                    {
                        waitingWWWRequests.Add(new KeyValuePair<string, Action<AssetBundle>>(name, cachedRequests[i].AssetBundleOnFinish));
                    }
                    waitingWWWRequests.RemoveAll(x => x.Key == name);
                    activeWWWRequests.RemoveAll(x => x.Name == name);
                    yield break;
                }

            }

            // onFinished runs before the bundle is added to assetBundleRefs.
            if (onFinished != null)
            {
                onFinished(internalRequest.WWW.assetBundle);
            }

            assetBundleRefs.Add(name, new AssetBundleRef(name, assetBundleManifest == null ? new Hash128() : assetBundleManifest.GetAssetBundleHash(result.BundleName), www.assetBundle));

            internalRequest.AssetBundleOnFinish = onFinished;

            // With cache, the WWW is left undisposed and only the request entries are cleared;
            // without cache, the WWW is disposed and its entry removed.
            if (cache)
            {
                // Callbacks queued for this name get the same bundle, and then the queue is
                // cleared.
                waitingWWWRequests.FindAll(x => x.Key == name).
                    ForEach(x => x.Value(www.assetBundle));

                waitingWWWRequests.RemoveAll(x => x.Key == name);
                activeWWWRequests.RemoveAll(x => x.Name == name);
            }
            else
            {
                www.Dispose();
                activeWWWRequests.Remove(internalRequest);
            }
        }

        /// <summary>
        /// Unloads a loaded bundle, then each of its dependencies that no other still-loaded bundle
        /// needs; e.g. if A and B both need C, unloading A keeps C and unloading B then frees it.
        /// Names not in assetBundleRefs are ignored.
        /// </summary>
        public void UnloadBundle(string name, bool allObjects)
        {
            AssetBundleRef bundle;
            if (assetBundleRefs.TryGetValue(name, out bundle))
            {
                Log.Warning("AssetBundleManager.UnloadBundle " + name + " with all objects " + allObjects);
                bundle.AssetBundle.Unload(allObjects);
                // The reference is set to null, which LoadBundleCoroutine checks for before
                // handing a stored bundle out.
                bundle.AssetBundle = null;
                assetBundleRefs.Remove(name);
                var dependencies = assetBundleManifest.GetAllDependencies(name);
                // Dependencies are unloaded recursively too, but not while another loaded bundle
                // still uses them.
                Array.ForEach(dependencies.Where(x => !assetBundleRefs.Keys.Any(other => assetBundleManifest.GetAllDependencies(other).Contains(x))).ToArray(), x => UnloadBundle(x, allObjects));
            }
        }

        public void UnloadAllBundles(bool allObjects = true)
        {
            // Copied first because UnloadBundle removes entries, dependencies included, while the
            // loop runs.
            Dictionary<string, AssetBundleRef> abRefs = new Dictionary<string, AssetBundleRef>(assetBundleRefs);
            foreach (var item in abRefs)
            {
                UnloadBundle(item.Key, allObjects);
            }
            assetBundleRefs.Clear();
        }


        /// <summary>
        /// Disposes every running WWW, marks each entry Disposed and empties the list, so the next
        /// load of any name starts a new request.
        /// </summary>
        public void StopAllDownloads()
        {
            for (int i = 0; i < activeWWWRequests.Count; i++)
            {
                activeWWWRequests[i].WWW.Dispose();
                activeWWWRequests[i].Disposed = true;
            }
            activeWWWRequests.Clear();
        }

        public bool CleanBundleCache()
        {
            // Loaded bundles are unloaded first, with all their objects, since Caching.CleanCache
            // returns false while cached content is in use.
            UnloadAllBundles();
            bool status = Caching.CleanCache();
            if (status == false)
            {
                log.Error("ABManager.CleanCache failed, probably in use");
            }
            return status;
        }

        private void OnError(WWW www, string bundleName, Action<string> onFailed)
        {
            log.Error("->ABManager.Error on www " + www.error + " " + www.url);
            if (onFailed != null)
            {
                onFailed(bundleName);
            }
        }

        private WWW CreateWWWRequest(string urlPath, Hash128 hash, bool cache)
        {
            // With cache, the file is stored in and reused from Unity's cache under this URL and
            // hash, and a changed hash forces a new download; without cache, a plain WWW fetches
            // it every time.
            return cache ? WWW.LoadFromCacheOrDownload(urlPath, hash) : new WWW(urlPath);
        }

        private void Update()
        {
            //Raises time out event
            for (int i = 0; i < activeWWWRequests.Count; i++)
            {
                WWWInternal internalWww = activeWWWRequests[i];
                float currentProgress = internalWww.WWW.progress;
                // The test is exact equality, so any change in progress, however small, resets the
                // stall timer.
                if ((currentProgress - internalWww.LastProgress) == 0.0f)
                {
                    // After ten seconds without progress, TimeOut fires on every frame until
                    // progress moves or the request leaves the list.
                    if ((Time.time - internalWww.LastProgressTime) > 10f)
                    {
                        if (TimeOut != null)
                        {
                            TimeOut(internalWww.WWW.url);
                        }
                    }
                }
                else
                {
                    internalWww.LastProgress = currentProgress;
                    internalWww.LastProgressTime = Time.time;
                    // Progress is reported only when it has changed and the request has no error.
                    if (string.IsNullOrEmpty(internalWww.WWW.error) && internalWww.ProgressAction != null)
                    {
                        internalWww.ProgressAction(internalWww.Name, currentProgress);
                    }
                }
            }
        }


        /// <summary>
        /// Gives the server folder name for each player platform, with WebGL mapped to WebPlayer.
        /// </summary>
        public static string GetCurrentPlatformFolderForAssetBundles()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WebGLPlayer:
                    return "WebPlayer";
                case RuntimePlatform.WindowsPlayer:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                default:
                    return null;

            }
        }

    }
}
