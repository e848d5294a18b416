/*
 * Carries download progress from the copy loop to any subscriber through one static event.
 * HttpClientHelper calls Report with running byte counts. Report wraps them in event args, whose
 * constructor derives a percentage and a readable text, then raises ProgressChanged with a null
 * sender. Subscribers are shared across the whole process and stay attached until they
 * unsubscribe.
 */
using System;

namespace Selmerel.AnalyticsInstallManager
{
    public class DownloadProgress
    {
        public class DownloadProgressEventArgs : EventArgs
        {
            public long BytesReceived { get; }
            public long TotalBytes { get; }
            public string FileName { get; }
            public double ProgressPercentage { get; }
            public string FormattedProgress { get; }

            public DownloadProgressEventArgs(long bytesReceived, long totalBytes, string fileName)
            {
                BytesReceived = bytesReceived;
                TotalBytes = totalBytes;
                FileName = fileName;

                // A total of zero or less means the size is unknown (HttpClientHelper passes -1),
                // and this check also keeps the division below from dividing by zero.
                if (totalBytes > 0)
                {
                    // For example, 524,288 of 2,097,152 bytes gives 25, shown as "25.0% (512.00 KB
                    // / 2.00 MB)".
                    ProgressPercentage = (double)bytesReceived / totalBytes * 100;
                    FormattedProgress = $"{ProgressPercentage:F1}% ({FormatBytes(bytesReceived)} / {FormatBytes(totalBytes)})";
                }
                else
                {
                    ProgressPercentage = 0;
                    FormattedProgress = $"{FormatBytes(bytesReceived)} downloaded";
                }
            }
        }

        public static event EventHandler<DownloadProgressEventArgs>? ProgressChanged;

        public static void Report(long bytesReceived, long totalBytes, string fileName)
        {
            ProgressChanged?.Invoke(null, new DownloadProgressEventArgs(bytesReceived, totalBytes, fileName));
        }

        private static string FormatBytes(long bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB" };
            int order = 0;
            double size = bytes;

            // Divides by 1024 until the value is below 1024 or the last unit is reached, so
            // 1,572,864 becomes 1.50 MB and 2 TiB stays in GB as 2048.00 GB.
            while (size >= 1024 && order < sizes.Length - 1)
            {
                order++;
                size /= 1024;
            }

            return $"{size:F2} {sizes[order]}";
        }

        /// <summary>
        /// Checks run top to bottom and the first case-insensitive substring match wins; any other
        /// name gets 50 MiB.
        /// </summary>
        private static long EstimateFileSize(string fileName)
        {
            if (fileName.Contains("python", StringComparison.OrdinalIgnoreCase))
                return 30L * 1024 * 1024;
            if (fileName.Contains("java", StringComparison.OrdinalIgnoreCase))
                return 150L * 1024 * 1024;
            if (fileName.Contains("imagemagick", StringComparison.OrdinalIgnoreCase))
                return 25L * 1024 * 1024;
            if (fileName.Contains("tesseract", StringComparison.OrdinalIgnoreCase))
                return 50L * 1024 * 1024;
            if (fileName.Contains("ffmpeg", StringComparison.OrdinalIgnoreCase))
                return 100L * 1024 * 1024;
            if (fileName.Contains("PythonServer", StringComparison.OrdinalIgnoreCase))
                return 1760L * 1024 * 1024; // 1.72 GB

            return 50L * 1024 * 1024;
        }
    }
}
