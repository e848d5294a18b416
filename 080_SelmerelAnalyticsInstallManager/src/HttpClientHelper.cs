/*
 * Downloads installer files and fetches URL contents through one shared HttpClient kept in static
 * state. CreateClient must run first, and it fixes both the client and the cancellation token for
 * every later call. DownloadFile resolves the URL through InstallerUrls and streams the body into
 * a file via CopyWithProgressAsync, which reports through DownloadProgress. It also records each
 * target path so that DeleteAllDownloadedFiles can remove them.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.AnalyticsInstallManager
{
    internal static class HttpClientHelper
    {
        /// <summary>
        /// Every path DownloadFile targets is added here before its request, whether or not the
        /// download succeeds; nothing in this class removes entries.
        /// </summary>
        private static readonly List<string> FilesDownloaded = new();
        private static HttpClient? _client;
        private static CancellationToken _cancelToken;
        private const int BufferSize = 81920; // 80KB buffer for better performance

        public static void CreateClient(CancellationToken cancelToken)
        {
            // Only the first call takes effect, so a token passed to a later call is ignored.
            if (_client != null) return;

            _client = new HttpClient();
            _cancelToken = cancelToken;
            _client.Timeout = TimeSpan.FromSeconds(900);
        }

        public static async Task DownloadFile(string url, string pathToSave, string fileName)
        {
            if (_client == null)
            {
                throw new InvalidOperationException("Http Client not created.");
            }

            // An empty URL or file name is a silent no-op: no request is sent, no file is made and
            // nothing is recorded.
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(fileName))
            {
                return;
            }

            url = InstallerUrls.Resolve(url);

            if (!Directory.Exists(pathToSave))
                Directory.CreateDirectory(pathToSave);

            string filePath = Path.Combine(pathToSave, fileName);
            FilesDownloaded.Add(filePath);

            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive, which lets the body
                // stream to disk instead of being buffered whole in memory.
                using var response = await _client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);

                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException($"Download of {fileName} failed with status code {(int)response.StatusCode} ({response.StatusCode}).");
                }

                // Try to get content length from response headers
                long? totalBytes = response.Content.Headers.ContentLength;

                // If content length is not available, try to get it from the server using HEAD request
                if (!totalBytes.HasValue)
                {
                    try
                    {
                        using var headRequest = new HttpRequestMessage(HttpMethod.Head, url);
                        using var headResponse = await _client.SendAsync(headRequest);

                        if (headResponse.IsSuccessStatusCode)
                        {
                            totalBytes = headResponse.Content.Headers.ContentLength;
                        }
                    }
                    catch
                    {
                        // HEAD request failed, continue without total bytes
                    }
                }

                await using var contentStream = await response.Content.ReadAsStreamAsync();
                await using var fileStream = File.Create(filePath);

                // The value -1 tells DownloadProgressEventArgs that the size is unknown, so
                // progress shows only the bytes received.
                await CopyWithProgressAsync(contentStream, fileStream, totalBytes ?? -1, fileName);
            }
            catch (Exception)
            {
                // The streams are declared inside the try block and are disposed as it unwinds, so
                // the file is closed before this delete; throw then rethrows the original
                // exception with its stack.
                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {
                        // Ignore cleanup errors
                    }
                }
                throw;
            }
        }

        private static async Task CopyWithProgressAsync(Stream source, Stream destination, long totalBytes, string fileName)
        {
            var buffer = new byte[BufferSize];
            long totalBytesRead = 0;
            var lastProgressReport = DateTime.Now;
            var lastBytesReceived = 0L;
            var speedUpdateInterval = TimeSpan.FromSeconds(1);

            int bytesRead;
            while ((bytesRead = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                // The token is checked after each read and before writing, so cancelling drops the
                // chunk just read, ends the loop normally and still sends the final report; the
                // caller sees no exception.
                if (_cancelToken.IsCancellationRequested)
                {
                    break;
                }

                await destination.WriteAsync(buffer, 0, bytesRead);
                totalBytesRead += bytesRead;

                // Report progress every 100ms or when file is complete
                var now = DateTime.Now;
                var timeSinceLastReport = now - lastProgressReport;

                // With 80 KB reads arriving every 10 ms, about one chunk in ten triggers a report;
                // the time comes from the wall clock through DateTime.Now.
                if (timeSinceLastReport.TotalMilliseconds >= 100)
                {
                    // Calculate speed (bytes per second)
                    if (timeSinceLastReport >= speedUpdateInterval)
                    {
                        var bytesDownloadedSinceLastReport = totalBytesRead - lastBytesReceived;
                        var downloadSpeed = bytesDownloadedSinceLastReport / timeSinceLastReport.TotalSeconds;
                        lastBytesReceived = totalBytesRead;
                    }

                    DownloadProgress.Report(totalBytesRead, totalBytes, fileName);
                    lastProgressReport = now;
                }
            }

            // Final progress report
            DownloadProgress.Report(totalBytesRead, totalBytes, fileName);
        }

        public static async Task<byte[]?> GetUrlContent(string url)
        {
            if (_client == null)
            {
                throw new InvalidOperationException("Http Client not created.");
            }

            // When the token fires, CancelPendingRequests cancels every in-flight request on the
            // shared client, downloads included.
            _cancelToken.Register(() => _client.CancelPendingRequests());

            using var result = await _client.GetAsync(InstallerUrls.Resolve(url));

            // A non-success status yields null instead of an exception, and a success buffers the
            // whole body in memory.
            return result.IsSuccessStatusCode ? await result.Content.ReadAsByteArrayAsync() : null;
        }

        public static void DeleteAllDownloadedFiles()
        {
            try
            {
                // Missing files are skipped, but the try wraps the whole loop, so the first delete
                // that throws ends the pass.
                foreach (var file in FilesDownloaded.Where(File.Exists))
                {
                    File.Delete(file);
                }
            }
            catch (Exception)
            {
                // Ignore cleanup errors
            }
        }
    }
}
