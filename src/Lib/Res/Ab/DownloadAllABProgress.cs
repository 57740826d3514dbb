/*
 * Progress of a multi-bundle download: the current bundle, plus bytes done and in total.
 */
namespace Lib.Res.Ab
{
	public class DownloadAllABProgress
	{
		public string ABName;
		public float ABProgress;
		public float LastABProgress;
		public int CurrentABIndex;
		public long CurrentABBytes;
		public int TotalABCount;
		public long BytesDownloaded;
		public long TotalBytesToDowload;
	}
}
