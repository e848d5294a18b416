/*
 * Carries progress for a file download: bytes received against the total, and files completed
 * against the total.
 */
namespace JaldaLin;

public class DownloadProgressArgs
{
    public DownloadProgressArgs(string fileName = null, int bytesReceived = 0, int totalBytes = 0, int totalCount = 0, int completeCount = 0, string source = null)
    {
        FileName = fileName;
        BytesReceived = bytesReceived;
        TotalBytes = totalBytes;
        FilesTotalCount = totalCount;
        FilesCompleteCount = completeCount;
        Source = source;
    }

    public int TotalBytes { get; set; }
    public int BytesReceived { get; set; }
    public int FilesTotalCount { get; }
    public int FilesCompleteCount { get; set; }

    public string FilesCompletionString => $"{FilesCompleteCount}/{FilesTotalCount}";

    /// <summary>
    /// A fraction from 0 to 1, not a percentage; e.g. 512 of 2048 bytes gives 0.25, and a zero
    /// TotalBytes yields NaN or infinity rather than throwing.
    /// </summary>
    public float PercentCompleteBytes => BytesReceived / (float)TotalBytes;

    public string FileName { get; set; }
    public string Source { get; set; }
}
