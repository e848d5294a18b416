/*
 * Download states, INITIALIZED through FAILED on an explicit int base, and file contracts exposing
 * status, an end event, a url, a destination and a delay.
 */
namespace JaldaLin
{
    public enum DownloadFileStatus : int
    {
        INITIALIZED,
        PENDING,
        RUNNING,
        PAUSED,
        COMPLETED,
        CANCELED,
        FAILED
    }

    public interface IDownloadFileBase
    {
        DownloadFileStatus Status { get; }
        event Action DownloadEnded;
    }

    public interface IDownloadFile : IDownloadFileBase
    {
        string Url { get; }
        string DestinationPath { get; set; }
        TimeSpan Delay { get; set; }
    }
}
