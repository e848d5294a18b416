/*
 * A WorkManager job that posts DownloadServicePlatform.OnBackgroundWork to the main thread and
 * reports success at once, so the result never reflects whether any pending download actually
 * started.
 */
using Android.Content;
using AndroidX.Work;

namespace JaldaLin;

public class DownloadWorker : Worker
{
    private const string TAG = $"Downloads/{nameof(DownloadWorker)}";
    /// <summary>
    /// The Android runtime bindings call this constructor when they wrap an existing Java instance.
    /// </summary>
    protected DownloadWorker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer): base(javaReference, transfer)
    {
        Logger.Info(TAG);
    }
    
    public DownloadWorker(Context context, WorkerParameters workerParameters) : base(context, workerParameters)
    {
        Logger.Info(TAG);
    }

    public override Result DoWork()
    {
        Logger.Info(TAG);
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() => DownloadServicePlatform.Instance.OnBackgroundWork());
        return Result.InvokeSuccess();
    }
}
