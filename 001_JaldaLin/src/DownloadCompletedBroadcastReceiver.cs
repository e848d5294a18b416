/*
 * Receives the system DownloadManager's download-complete broadcast and hands the download id to
 * the shared platform download service, or -1 if the intent carries no id.
 */
using Android.App;
using Android.Content;

namespace JaldaLin
{
    [BroadcastReceiver(Enabled = true, Exported = true)]
    [IntentFilter(new[] { Android.App.DownloadManager.ActionDownloadComplete })]
    public class DownloadCompletedBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
	        var id = intent.GetLongExtra("extra_download_id", -1);

	        DownloadServicePlatform.Instance.OnDownloadCompleted(id);
        }
    }
}
