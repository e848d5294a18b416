/*
 * Streams a URL to a local file and maps numeric codes to playlist zip URLs. DownloadAsync reads
 * the response in 4096-byte chunks, appends each chunk to the file and reports progress.
 * GetPlayListUrlByCode uses it to fetch the playlist list into a uniquely named cache file.
 * ParseCustom then scans that file for the code and deletes it afterwards. Both lookup methods
 * return null instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace JaldaLin
{
    public static class PlayerDownloader
    {
        private static readonly int BufferSize = 4096;
        /// <summary>
        /// Developer mode switches the playlist base between a test location and the release
        /// location.
        /// </summary>
        public static string DownloadsUrl => SystemInfo.Current.DeveloperMode ? "https://update.vendor.example/exhibition/test" : "https://download.vendor.example/ExhibitionPlayer_files";
        public static string BASE_URL = "update.vendor.example/exhibition";
        public static async Task DownloadAsync(string url, string path, IProgress<PlayerDownloadProgress> progress)
        {
            int receivedBytes = 0;
            int totalBytes = 0;
            var client = new WebClient();
            using (var stream = await client.OpenReadTaskAsync(url))
            {
                byte[] buffer = new byte[BufferSize];
                // If Content-Length is missing or not a number, TryParse leaves totalBytes at 0.
                int.TryParse(client.ResponseHeaders[HttpResponseHeader.ContentLength], out totalBytes);
                // Deleting first matters because every chunk below is appended to whatever the
                // file already holds.
                if (File.Exists(path))
                    File.Delete(path);
                while (true)
                {
                    var bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
                    if (bytesRead == 0)
                    {
                        await Task.Yield();
                        break;
                    }
                    // The file is opened and closed for each chunk: the first chunk creates it and
                    // later chunks append.
                    using (var muxer = new FileStream(path, File.Exists(path) ? FileMode.Append : FileMode.OpenOrCreate, FileAccess.Write))
                        await muxer.WriteAsync(buffer, 0, bytesRead);
                    receivedBytes += bytesRead;
                    if (progress != null)
                    {
                        // For example, 8192 of 16384 bytes gives 0.5.
                        float percentage = receivedBytes / (float)totalBytes;
                        var data = new PlayerDownloadProgress() { Percents = percentage };
                        progress.Report(data);
                    }
                }
            }
        }
        public static async Task<string> GetPlayListUrlByCode(int code)
        {
            try
            {
                var source = Path.Combine(DownloadsUrl, "playlists.txt");
                // A fresh GUID name keeps concurrent lookups from sharing a cache file.
                var cachePath = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, Guid.NewGuid().ToString());
                await DownloadAsync(source, cachePath, progress: null);
                var zipItem = await ParseCustom(cachePath, code);
                if (zipItem == null)
                    return null;
                // A matching entry summer gives the base location joined with summer.zip.
                return Path.Combine(DownloadsUrl, zipItem + ".zip");
            }
            catch (Exception)
            {
                return null;
            }
        }
        private static async Task<string> ParseCustom(string path, int firmwareCode)
        {
            try
            {
                if (File.Exists(path))
                {
                    using (var reader = File.OpenText(path))
                    {
                        string line;
                        do
                        {
                            line = await reader.ReadLineAsync();
                            if (string.IsNullOrEmpty(line))
                                break;
                            var lineItems = line.Split(' ');
                            var firstOrDefault = lineItems.FirstOrDefault();
                            var lastOrDefault = lineItems.LastOrDefault();
                            // Each line is split on spaces. The first token must parse to the
                            // code, and the last token is returned, so 42 summer matches code 42
                            // and yields summer. Reading stops at the first empty line or at the
                            // end of the file.
                            if (int.TryParse(firstOrDefault, out var parsedCode) && parsedCode == firmwareCode)
                                return lastOrDefault;
                        } while (true);
                    }
                }
            }
            catch (Exception) 
            {
            }
            finally
            {
                // The cache file is removed whether or not a match was found.
                if (File.Exists(path)) File.Delete(path);
            }
            return null;
        }
    }
}
