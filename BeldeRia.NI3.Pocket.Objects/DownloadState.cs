/*
 * Download states; DownloadCollection.TotalCompletedDownloads counts only entries marked
 * Completed.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum DownloadState
	{
		None,
		TagForDownload,
		Downloading,
		Completed,
		Error
	}
}
