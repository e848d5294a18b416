/*
 * Android download item that uses the system DownloadManager and keeps its Status and
 * StatusDetails up to date. StartDownload queues a hidden request to a GUID-named file and stores
 * the id that the DownloadManager returns. UpdateFromCursor turns a DownloadManager cursor row
 * into a status. A Successful row also records the content URI of the finished file. When the base
 * class ends a download that is COMPLETED, OnDownloadEnded copies that content to DestinationPath
 * before calling the base implementation. UpdateFromCursor must have seen a Successful row first,
 * or there is no URI to copy from.
 */
using System.Diagnostics;
using Android.App;
using Android.Database;

namespace JaldaLin
{
    public class DownloadFileDroid : DownloadFile, IDownloadFile
    {
        private const string TAG = "Downloads/DownloadFileDroid";

        /// <summary>
        /// The id that Enqueue returns, or the id read back from a cursor when restoring. The
        /// completion broadcast carries this same value.
        /// </summary>
        public long Id;
        /// <summary>
        /// Set only when a cursor reports Successful. MoveToDestinationPath reads from it.
        /// </summary>
        private string _localUri;

        public TimeSpan Delay { get; set; }
        public DateTime StartTimestamp { get; set; }
        public string DestinationPath { get; set; }

        public string Url { get; set; }

        public override string ToString()
        {
            return $"{nameof(DownloadFileDroid)}:: " +
                   $"Status:{Status}, " +
                   $"StatusDetails:{StatusDetails}, " +
                   $"Id:{Id}, " +
                   $"Url:{Url}, " +
                   $"DestinationPath:{DestinationPath}, " +
                   $"_localUri:{_localUri}";
        }

        /// <summary>
        /// The copy runs only for a completed download, and it runs before the base implementation.
        /// </summary>
        protected override void OnDownloadEnded()
        {
            Logger.Info(TAG);

            if(Status == DownloadFileStatus.COMPLETED)
            {
                MoveToDestinationPath();
            }

            base.OnDownloadEnded();
        }

        /// <summary>
        /// Reads all of the downloaded content into memory through the ContentResolver, then writes
        /// it to DestinationPath and overwrites any file already there. A null or empty
        /// DestinationPath skips the write. Errors are logged and not rethrown, so Status stays
        /// COMPLETED even if the copy fails.
        /// </summary>
        private void MoveToDestinationPath()
        {
            Logger.Info(TAG, $"this:{this}");

            try
            {
                // Usar el ContentResolver para acceder al archivo
                var uri = Android.Net.Uri.Parse(_localUri);

                using (var inputStream = Android.App.Application.Context.ContentResolver.OpenInputStream(uri))
                {
                    using (var outputStream = new MemoryStream()) // Crear un MemoryStream temporal
                    {
                        // Leer los bytes y almacenarlos en el MemoryStream
                        inputStream.CopyTo(outputStream);

                        byte[] data = outputStream.ToArray(); // Convertir a un array de bytes

                        if (!string.IsNullOrEmpty(DestinationPath))
                        {
                            // Guardar los bytes en el destino final
                            System.IO.File.WriteAllBytes(DestinationPath, data);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
            }
        }

        /// <summary>
        /// Url is stored without a scheme, because StartDownload adds one.
        /// </summary>
        public DownloadFileDroid(string url, string destinationPath)
        {
            Url = url;
            DestinationPath = destinationPath;

            Status = DownloadFileStatus.INITIALIZED;
        }

        /// <summary>
        /// Expects the cursor to be positioned on this download's row already. With restore true,
        /// Id and Url are also read from that row. Exceptions are logged and call Debugger.Break,
        /// and fields that were already assigned keep their new values.
        /// </summary>
        public void UpdateFromCursor(ICursor cursor, bool restore = false)
        {
            Logger.Info(TAG, $"restore:{restore}, this:{this}");
            try
            {
                if (restore)
                {
                    Id = cursor.GetLong(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnId));
                    Url = cursor.GetString(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnUri));
                    Logger.Info(TAG, $"this(restored):{this}");
                }

                var downloadStatus = (DownloadStatus)cursor.GetInt(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnStatus));

                // These byte counts are read only for the log line below.
                var totalBytesWritten = cursor.GetLong(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnBytesDownloadedSoFar));
                var totalBytesExpected = cursor.GetLong(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnTotalSize));

                Logger.Info(TAG, $"status:{downloadStatus}, totalBytesWritten:{totalBytesWritten}, totalBytesExpected:{totalBytesExpected}");

                // Any status value not listed here leaves Status and StatusDetails unchanged.
                switch (downloadStatus)
                {
                    case DownloadStatus.Successful:
                        // Captured here so that OnDownloadEnded knows where the finished file is.
                        _localUri = cursor.GetString(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnLocalUri));
                        StatusDetails = null;
                        Status = DownloadFileStatus.COMPLETED;
                        break;

                    case DownloadStatus.Failed:
                        var failedReason = cursor.GetInt(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnReason));
                        // A reason below 600 is taken as an HTTP status code, so 404 gives
                        // "Error.HttpCode: 404". A larger reason is named through the
                        // DownloadError enum.
                        if (failedReason < 600)
                        {
                            StatusDetails = $"Error.HttpCode: {failedReason}";
                        }
                        else
                        {
                            StatusDetails = $"Error.{(DownloadError)failedReason}";
                        }
                        Status = DownloadFileStatus.FAILED;
                        break;

                    case DownloadStatus.Paused:
                        var pausedReason = cursor.GetInt(cursor.GetColumnIndex(Android.App.DownloadManager.ColumnReason));
                        // The paused reason is shown by its DownloadPausedReason enum name.
                        StatusDetails = $"Paused.{(DownloadPausedReason)pausedReason}";
                        Status = DownloadFileStatus.PAUSED;
                        break;

                    case DownloadStatus.Pending:
                        StatusDetails = null;
                        Status = DownloadFileStatus.PENDING;
                        break;

                    case DownloadStatus.Running:
                        StatusDetails = null;
                        Status = DownloadFileStatus.RUNNING;
                        break;
                }

                Logger.Info(TAG, $"this(result):{this}");
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
                Debugger.Break();
            }
        }

        /// <summary>
        /// If any step throws, Status becomes FAILED and Id keeps its previous value.
        /// </summary>
        public void StartDownload(Android.App.DownloadManager downloadManager)
        {
            Logger.Info(TAG, $"this:{this}");
            try
            {
                // Url has no scheme, so https is prepended on Lollipop (API 21) and later, and
                // http on earlier versions.
                using (var uri = Android.Net.Uri.Parse((Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop ? "https" : "http") + "://" + Url))
                {
                    using (var request = new Android.App.DownloadManager.Request(uri))
                    {
                        // Needs a current activity. The target is the app-specific external files
                        // directory, inside a "firmwares" subfolder that is created if missing.
                        var directory = System.IO.Path.Combine(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.GetExternalFilesDir(null).AbsolutePath, "firmwares");
                        Logger.Info(TAG, "path(1):" + directory);
                        System.IO.Directory.CreateDirectory(directory);

                        // A new GUID as the file name keeps repeated downloads from colliding. The
                        // file gets no extension.
                        directory = System.IO.Path.Combine(directory, Guid.NewGuid().ToString() ?? "");
                        Logger.Info(TAG, "path(2):" + directory);

                        Java.IO.File file = new Java.IO.File(directory);

                        request.SetDestinationUri(Android.Net.Uri.FromFile(file));

                        // Any existing file at that path is removed before the request is queued.
                        if (file.Exists())
                            file.Delete();

                        // The download runs with no notification, stays out of the Downloads UI,
                        // and may use metered networks.
                        request.SetVisibleInDownloadsUi(false);
                        request.SetAllowedOverMetered(true);
                        request.SetNotificationVisibility(DownloadVisibility.Hidden);

                        Id = downloadManager.Enqueue(request);
                        Logger.Info(TAG, $"Id:{Id}");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(TAG, e);
                Status = DownloadFileStatus.FAILED;
                Debugger.Break();
            }
        }
    }
}
