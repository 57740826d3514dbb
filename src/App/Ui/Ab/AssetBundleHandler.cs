/*
 * Static callbacks for a failed version-list download and failed asset-bundle downloads. Both
 * return without using their argument.
 */
using App.Net.Api;
using System.Collections.Generic;

namespace App.Ui.Ab
{
  public static class AssetBundleHandler
  {
    public static void OnVersionListFailed(string message)
    {
    }

    public static void OnAssetBundlesDownloadFailed(List<string> failedFiles)
    {
    }
  }
}
