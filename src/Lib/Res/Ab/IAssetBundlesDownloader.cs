/*
 * Defines a downloader that is set up with a resource manager and holds lists of updatables and
 * conditions. It offers coroutine downloads: plain, in the background with a completion callback,
 * or with progress reports.
 */
using App.Res.Ab;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lib.Res.Ab
{
    public interface IAssetBundlesDownloader
    {
        List<IUpdatable> Updatables { get; set; }
        List<IAssetBundlesCondition> Conditions { get; set; }

        void Init(IResourceManager res);
        IEnumerator Download();
        IEnumerator StartAssetBundleDownloadInBackground(Action onFinished);
        IEnumerator StartAssetBundleDownload(Action<DownloadAllABProgress> onProgress);
    }
}
