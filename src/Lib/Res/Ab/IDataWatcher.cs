/*
 * Reports download speed and total bytes, fed by UpdateData and Update.
 */
namespace Lib.Res.Ab
{
    public interface IDataWatcher
    {
        int DownloadSpeed { get; }

        int TotalBytesDownloaded { get; }

        void Update();

        void UpdateData(int bytesDownloaded);
    }
}
