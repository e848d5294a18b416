/*
 * Downloads release notes and firmware files in the foreground, then returns every firmware the
 * product repository knows. Download first prepares the repository models and fetches the XML and
 * HTML release notes. It then parses the current, current-test and, when a custom code is set,
 * custom index files into one queue. Finally it downloads each queued file, finalizes the download
 * and prepares the models again. Every fetch goes through DownloadFile, which returns null instead
 * of throwing, so a failed step doesn't stop later ones. One token and one progress sink are
 * shared by all steps.
 */
using System.Net;

namespace JaldaLin;

public static class ForegroundDownloader
{
    const string TAG = "Downloads/ForegroundDownloader";

    public static async Task<List<ProductFirmware>> Download(
        Progress<DownloadProgressArgs> progress, CancellationToken token)
    {
        Logger.Info(TAG, "");

        // pripravi modely
        ProductRepositoryHelper.Init();

        // stiahne release_notes
        await DownloadReleaseNotesXml(progress, token);
        await DownloadReleaseNotesHtml(progress, token);

        DownloadsQueue queue = new DownloadsQueue();

        // current
        var relativeDownloads = await DownloadIndex(FirmwareType.FileCurrent, progress, token);

        // current test
        var current = await DownloadIndex(FirmwareType.CURRENT_TEST, progress, token);

        // A failed or cancelled index yields null and adds nothing; the queue holds current items
        // first, then current test, then custom.
        if (relativeDownloads != null)
        {
            queue.AddRange(relativeDownloads);
        }

        if (current != null)
        {
            queue.AddRange(current);
        }

        // custom
        string customCode = SelmerelPref.custom_firmware_code_string;
        if (!string.IsNullOrEmpty(customCode))
        {
            var custom = await DownloadIndex(FirmwareType.FileCustom, progress, token, customCode);
            if (custom != null)
            {
                queue.AddRange(custom);
            }
        }

        // Download itself never checks the token, so FinalizeDownload and the second Init also run
        // after a cancellation.
        await DownloadFirmwareFiles(queue, progress, token);

        // kopirovanie z cache do external
        DownloadHelper.FinalizeDownload();

        // pripravi modely
        ProductRepositoryHelper.Init();

        // vracia vsetky firmwares
        return ProductRepository.GetAllFileFirmwares().ToList();
    }

    // release notes
    static async Task DownloadReleaseNotesXml(IProgress<DownloadProgressArgs> progress, CancellationToken token)
    {
        Logger.Info(TAG, "");

        var fileName = SelmerelFileTools.DownloadedReleaseNotesXml;
        // The old copy is deleted first, so a failed download leaves no release notes file rather
        // than a stale one; the HTML notes work the same way.
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }

        var url = DownloadHelper.GetReleaseNotesXmlUrl("release_notes.xml");
        var destPath = SelmerelFileTools.DownloadedReleaseNotesXml;

        await DownloadFile(url, destPath, progress, new(fileName, 0, 0, 0, 0), token);
    }

    static async Task DownloadReleaseNotesHtml(IProgress<DownloadProgressArgs> progress, CancellationToken token)
    {
        Logger.Info(TAG, "");

        var fileName = SelmerelFileTools.DownloadedReleaseNotesHtml;
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }

        var url = DownloadHelper.GetReleaseNotesHtmlUrl("release_notes.html");
        var destPath = SelmerelFileTools.DownloadedReleaseNotesHtml;

        await DownloadFile(url, destPath, progress, new(fileName, 0, 0, 0, 0), token);
    }

    // index
    static async Task<IEnumerable<DownloadItem>> DownloadIndex(FirmwareType type,
        IProgress<DownloadProgressArgs> progress, CancellationToken token, string customCode = null)
    {
        Logger.Info(TAG, $"type:{type}");

        string fileName = "index.txt";
        var url = DownloadHelper.GetUrl(type, fileName, customCode);
        // Each index goes to a fresh file in the cache directory, which ParseIndexFileContent
        // deletes after reading it.
        var destinationPath = Path.Combine(FileSystem.CacheDirectory, Guid.NewGuid().ToString());

        string localPath = await DownloadFile(url, destinationPath, progress,
            new(fileName, 0, 0, 0, 0), token);

        if (token.IsCancellationRequested)
        {
            return null;
        }

        // A download that failed without cancellation passes a null path, and parsing then returns
        // null.
        return await ParseIndexFileContent(type, localPath, customCode);
    }

    // firmwares
    static async Task DownloadFirmwareFiles(DownloadsQueue queue, IProgress<DownloadProgressArgs> progress, CancellationToken token)
    {
        Logger.Info(TAG, "");

        if (queue == null || !queue.Any())
        {
            Logger.Warn(TAG, "download queue is null");
            return;
        }

        int count = queue.Count;
        int index = 0;
        // One progress object is reused for every file, so FilesCompleteCount, raised by
        // DownloadFile, counts across the whole queue while the byte counts restart for each file.
        DownloadProgressArgs progressArgs = new(null, 0, 0, count, 0);
        progress.Report(progressArgs);
        foreach (DownloadItem item in queue)
        {
            var product = ProductRepository.GetProduct(item.Source.Key.ProdId, item.Source.Key.HwRev);
            progressArgs.Source = $"{product.Name} {item.Source.Version.VersionStringUser}";
            progressArgs.FileName = item.Source.Type.ToDirectory();
            Logger.Info(TAG, $"count:{count}, index:{++index}, product:{product.Name}, version:{item.Source.Version.VersionStringUser}");

            var localPath = await DownloadFile(item.Url, item.DestinationPath, progress, progressArgs, token);
            // Cancellation deletes the current item's partial file and stops; a download that
            // fails for another reason moves on to the next item.
            if (token.IsCancellationRequested)
            {
                if (File.Exists(item.DestinationPath))
                {
                    File.Delete(item.DestinationPath);
                }

                return;
            }
        }
    }

    static async Task<string> DownloadFile(string url, string destination, IProgress<DownloadProgressArgs> progress,
        DownloadProgressArgs progressArgs, CancellationToken token = default)
    {
        Logger.Info(TAG, "url:" + url);

        if (token.IsCancellationRequested || string.IsNullOrEmpty(url))
        {
            return null;
        }

        if (!url.StartsWith("http"))
        {
            url = url.Insert(0, "https://");
        }

        int receivedBytes = 0;
        var client = new WebClient();

        client.Headers.Add("user-agent",
            "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");

        try
        {
            using (var stream = await client.OpenReadTaskAsync(url))
            {
                byte[] buffer = new byte[4096];
                // Without a Content-Length header the total stays 0; it only feeds the progress
                // display.
                int.TryParse(client.ResponseHeaders[HttpResponseHeader.ContentLength], out int totalBytes);

                while (true)
                {
                    int bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, token);
                    if (bytesRead == 0)
                    {
                        await Task.Yield();
                        break;
                    }

                    // The file is reopened for every 4096-byte chunk, appending after the first
                    // one, so an existing file at the destination is replaced by the first chunk.
                    var fileMode = receivedBytes > 0 ? FileMode.Append : FileMode.Create;
                    using (var fs = new FileStream(destination, fileMode, FileAccess.Write))
                    {
                        await fs.WriteAsync(buffer, 0, bytesRead, token);
                    }

                    receivedBytes += bytesRead;
                    if (progressArgs != null)
                    {
                        progressArgs.BytesReceived = receivedBytes;
                        progressArgs.TotalBytes = totalBytes;
                        progress?.Report(progressArgs);
                    }
                }

                // Counted only when the stream reaches its end; failures return null before this
                // point.
                if (progressArgs != null)
                {
                    progressArgs.FilesCompleteCount += 1;
                    progress?.Report(progressArgs);
                }

                return destination;
            }
        }
        catch (OperationCanceledException)
        {
            // Both catches log and fall through to the null return, so callers get null instead of
            // an exception from the download.
            Logger.Warn(TAG, "item download operation cancelled");
        }
        catch (Exception ex)
        {
            Logger.Error(TAG, ex);
        }

        return null;
    }

    static async Task<IEnumerable<DownloadItem>> ParseIndexFileContent(FirmwareType type, string path, string prefix)
    {
        try
        {
            if (File.Exists(path))
            {
                using (StreamReader reader = File.OpenText(path))
                {
                    var text = await reader.ReadToEndAsync();

                    // Where is lazy, so the Downloaded check runs when the caller enumerates the
                    // result.
                    return DownloadsQueue.FromIndexFileContent(type, text, prefix).Where(item => item.State != DownloadItem.States.Downloaded);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(TAG, ex);
        }
        finally
        {
            // The index file is removed whether parsing succeeded or not.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        return null;
    }
}
