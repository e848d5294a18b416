/*
 * Runs downloads through Android's system DownloadManager. On construction it cancels every system
 * download still pending, running or paused, then starts a watcher that polls the status of each
 * queued file about once a second. OnStart either hands a file to DownloadManager right away or
 * parks it in a pending list until its delay has passed. OnBackgroundWork starts the parked files;
 * it is driven by the periodic WorkManager job that StartDownloadsListener schedules. UpdateFile
 * removes completed or failed files from the queue, and it is reached from both the watcher and
 * OnDownloadCompleted.
 */
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using AndroidX.Work;
using static Android.OS.Build;
using DownloadManager = Android.App.DownloadManager;
using Application = Android.App.Application;
using NetworkType = AndroidX.Work.NetworkType;
namespace JaldaLin;

public class DownloadServicePlatform : DownloadService<DownloadFileDroid>
{
    #region Singelton
    /// <summary>
    /// Resolves whatever is registered as IDownloadService and casts it, so the cast throws
    /// InvalidCastException if a different implementation is registered.
    /// </summary>
    public new static DownloadServicePlatform Instance => (DownloadServicePlatform)SelmerelContainer.Current.Resolve<IDownloadService>();
    #endregion
    #region Private
    private const string TAG = $"Downloads/{nameof(DownloadServicePlatform)}";
    private readonly Android.App.DownloadManager _downloadManager;
    private readonly List<DownloadFileDroid> _pendingFiles;
    private readonly DownloadWatcher _watcher;
    #endregion

    #region Constructor
    public DownloadServicePlatform() : base()
    {
        Logger.Info(TAG);
        // This must be assigned before CleanStoredDownloads, which queries and removes downloads
        // through it.
        _downloadManager = (Android.App.DownloadManager)Android.App.Application.Context.GetSystemService(Context.DownloadService);
        // This runs before _pendingFiles exists, which is why OnAbort removes from that list with
        // a null-conditional call.
        CleanStoredDownloads();
        _pendingFiles = new List<DownloadFileDroid>();
        // Polling starts here and calls WatchMethod about once a second for as long as the
        // watcher's handler keeps running.
        _watcher = new DownloadWatcher(WatchMethod);
    }
    #endregion
    
    public IDownloadFile CreateDownloadFile(string url, string destinationPath)
    {
        Logger.Info(TAG);
        return new DownloadFileDroid(url, destinationPath);
    }

    protected override void OnStart(DownloadFileDroid file)
    {
        if (file == null)
        {
            Debugger.Break();
            Logger.Error(TAG, "file is null");
            return;
        }
        file.StartTimestamp = DateTime.Now;
        // StartTimestamp was just set to now, so this is true only for a positive Delay. With a
        // Delay of 10 minutes the file waits in _pendingFiles; with a Delay of zero it starts at
        // once.
        var delayed = file.StartTimestamp + file.Delay > DateTime.Now;
        Logger.Info(TAG, $"file:{file} delayed:{delayed}");
        if (delayed)
        {
            _pendingFiles.Add(file);
        }
        else
        {
            RunDownload(file);
        }
    }

    private void RunDownload(DownloadFileDroid file)
    {
        Logger.Info(TAG, $"file:{file}");
        // The file is added before it is started, so a file whose StartDownload throws is still
        // added, with status FAILED and the exception message in StatusDetails.
        AddFile(file);
        try
        {
            file.StartDownload(_downloadManager);
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
            file.StatusDetails = e.Message;
            file.Status = DownloadFileStatus.FAILED;
        }
    }

    protected override void OnAbort(DownloadFileDroid file)
    {
        if (file == null)
        {
            Logger.Error(TAG, "file is null");
            Debugger.Break();
            return;
        }
        Logger.Info(TAG, $"file:{file}");
        // A delayed file that has not begun yet is dropped from the pending list.
        _pendingFiles?.Remove(file);
        // DownloadManager.Remove cancels the system download with this Id and deletes its entry.
        _downloadManager.Remove(file.Id);
    }

    private void CleanStoredDownloads()
    {
        Logger.Info(TAG);
        Android.App.DownloadManager.Query query = new Android.App.DownloadManager.Query();
        // The statuses are bit flags, so one query matches downloads in any of the three
        // unfinished states.
        query.SetFilterByStatus(DownloadStatus.Pending | DownloadStatus.Running | DownloadStatus.Paused);
        try
        {
            using (ICursor cursor = _downloadManager.InvokeQuery(query))
            {
                while (cursor?.MoveToNext() == true)
                {
                    // Each unfinished system download that is found is restored into a throwaway
                    // file object only so that OnAbort can cancel it by Id.
                    var f = new DownloadFileDroid(null, null);
                    f.UpdateFromCursor(cursor, restore:true);
                    OnAbort(f);
                }
                cursor?.Close();
            }
        }
        catch (SQLiteException e)
        {
            Logger.Error(TAG, e);
            Debugger.Break();
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
            Debugger.Break();
        }
    }

    private void WatchMethod()
    {
        Logger.Info(TAG);
        // The loop walks a copy, so RemoveFile calls made by UpdateFile during the pass do not
        // change the collection being enumerated.
        foreach (DownloadFileDroid file in Queue.Cast<DownloadFileDroid>().ToList())
        {
            UpdateFile(file);
        }
    }

    public void OnDownloadCompleted(long id)
    {
        Logger.Info(TAG, $"id:{id}");
        var file = Queue.Cast<DownloadFileDroid>().FirstOrDefault(f => f.Id == id);
        if (file == null)
        {
            Logger.Warn(TAG, $"file is null");
            return;
        }
        UpdateFile(file);
    }

    public void OnBackgroundWork()
    {
        Logger.Info(TAG, $"Paused:{Paused}, _pendingFiles:{_pendingFiles != null}");
        if (Paused || _pendingFiles == null)
        {
            Logger.Info(TAG, $"nothing to do. exit.");
            return;
        }
        // The loop walks a copy because files that start are removed from _pendingFiles inside it.
        var pendingFiles = _pendingFiles.ToList();
        Logger.Info(TAG, $"pendingFiles.Count:{pendingFiles.Count}");
        // Example: a file started at minute 0 with a Delay of 20 minutes is skipped by a pass at
        // minute 15 and run by the first pass at or after minute 20.
        foreach (var file in pendingFiles)
        {
            // Download Service turns off at smartphone 'sleep' mode. 
            // This works once in 15 mins
            var run = file.StartTimestamp + file.Delay <= DateTime.Now;
            Logger.Info(TAG, $"run:{run}, file:{file}");
            if (run)
            {
                // Delay must be set to 0. Otherwise, it will run again every time
                file.Delay = TimeSpan.FromSeconds(0);
                RunDownload(file);
                _pendingFiles.Remove(file);
            }
        }

    }

    private void UpdateFile(DownloadFileDroid file)
    {
        Logger.Info(TAG, $"file:{file}");
        try
        {
            Android.App.DownloadManager.Query query = new Android.App.DownloadManager.Query();
            query.SetFilterById(file.Id);
            using (ICursor cursor = _downloadManager.InvokeQuery(query))
            {
                while (cursor?.MoveToNext() == true)
                {
                    file.UpdateFromCursor(cursor, false);
                    // Finished files leave the queue whether they succeeded or not; any other
                    // status keeps the file in the watcher's polling.
                    if (file.Status == DownloadFileStatus.FAILED || file.Status == DownloadFileStatus.COMPLETED)
                    {
                        RemoveFile(file);
                    }
                }
                cursor?.Close();
            }
        }
        catch (SQLiteException e)
        {
            Logger.Error(TAG, e);
            Debugger.Break();
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
            Debugger.Break();
        }
    }

    public void StartDownloadsListener()
    {
        Logger.Info(TAG);
        try
        {
            var wm = AndroidX.Work.WorkManager.GetInstance(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity);
            // CancelAllWork drops every WorkManager request of the app, so repeated calls leave
            // one periodic request instead of stacking several.
            wm.CancelAllWork();
            var constraints = new Constraints()
            {
                RequiredNetworkType = NetworkType.Connected
            };
            // Fifteen minutes is the shortest interval WorkManager allows for periodic work, and
            // the constraint lets the job run only while a network connection is available.
            var request = AndroidX.Work.PeriodicWorkRequest.Builder.From<DownloadWorker>(TimeSpan.FromMinutes(15)).SetConstraints(constraints).Build();
            wm.Enqueue(request);
        }
        catch (Exception exception)
        {
            Logger.Warn(TAG, exception);
        }
    }
}
