/*
 * Adds creating a file from a url and destination, and starting a downloads listener.
 */
namespace JaldaLin
{
    public interface IDownloadService : IDownloadServiceBase
    {
        IDownloadFile CreateDownloadFile(string url, string destinationPath);
        void StartDownloadsListener();
    }
}
