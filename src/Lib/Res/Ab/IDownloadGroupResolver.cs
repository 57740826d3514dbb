/*
 * Decides for each asset bundle name whether it may be downloaded, and reports the active group.
 */
namespace Lib.Res.Ab
{
    public interface IDownloadGroupResolver
    {
        bool CanBeDownloaded(string abName);

        int ActiveGroup();
    }
}
