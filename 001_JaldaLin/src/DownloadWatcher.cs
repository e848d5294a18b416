/*
 * Calls the callback on the handler's thread immediately, then again about every second without
 * end, by reposting the runnable after each call.
 */
using Android.OS;
namespace JaldaLin;

public class DownloadWatcher
{
    private readonly Handler _handler;
    private readonly Java.Lang.Runnable _runnable;
    public DownloadWatcher(Action callback)
    {
        _handler = new Handler();
        _runnable = new Java.Lang.Runnable(() =>
        {
            callback.Invoke();
            _handler.PostDelayed(_runnable, 1000);
        });
        _handler.PostDelayed(_runnable, 0);
    }

   
}
