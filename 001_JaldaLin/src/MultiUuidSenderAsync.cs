/*
 * Runs the sending of commands to individual lights behind a progress popup and a retry prompt.
 * SendCommands creates one static instance per attempt: it shows the popup, starts a
 * MultiUuidObserver2 and awaits the failure count the observer delivers through OnFinished. A
 * positive count shows an alert. A true confirmation ends with that count, and otherwise only the
 * commands that did not succeed are sent again. IsBusy is true from the first attempt until
 * SendCommands reaches its end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace JaldaLin;

public class MultiUuidSenderAsync
{
    private static MultiUuidSenderAsync _instance;

    private TaskCompletionSource<int> _tcs;
    private MultiUuidProgressPopup _progress;
    private IMultiUuidObserver _observer;

    public static bool IsBusy => _instance != null;
    
    public static async Task<int> SendCommands(IEnumerable<BoxCommand> commands)
    {
        // A second concurrent call only breaks into the debugger and then replaces the static
        // instance.
        if (_instance != null)
        {
            System.Diagnostics.Debugger.Break();
        }
        
        // An empty list returns 0 without showing a popup.
        if (!commands.Any())
        {
            System.Diagnostics.Debugger.Break();
            return 0;
        }
        
        var failed = 0;

        while (true)
        {
            _instance = new MultiUuidSenderAsync();
            _instance.Start();
            failed = await _instance.Run(commands);
            _instance.Stop();
            // Zero means everything succeeded and -1 means the run was cancelled or refused.
            // Neither offers a retry.
            if (failed <= 0)
            {
                break;
            }
            
            if (await SelmerelNavigation.Current.CreateAlert()
                    .SetTitle(Localization.Current.lights_sending_to_lights)
                    .SetMessage($"{failed} {Localization.Current.lights_updating_lights_failed}")
                    .AddAccept()
                    .AddCancel(Localization.Current.general_retry)
                    .DisplayConfirmation())
            {
                break;
            }

            // Read from the finished attempt's observer before _instance is replaced at the top of
            // the loop.
            commands = _instance.GetRetryCommands();
        }

        _instance = null;

        return failed;
    }
    
    private void Start()
    {
        _progress = new MultiUuidProgressPopup(this);
        SelmerelNavigation.Current.ShowPopup(_progress);
        // Created before the observer starts, because a refused queue calls OnFinished before Run
        // returns.
        _tcs = new TaskCompletionSource<int>();
        _observer = new MultiUuidObserver2(this);
    }

    private Task<int> Run(IEnumerable<BoxCommand> commands)
    {
        // Observer Start is async void and returns at its first await. The result arrives later
        // when OnFinished completes _tcs.
        _observer.Start(commands);
        return _tcs.Task;
    }

    private void Stop()
    {
        SelmerelNavigation.Current.ClosePopup(_progress);
    }

    private IEnumerable<BoxCommand> GetRetryCommands()
    {
        return _observer.GetRetryCommands();
    }
    
    private void OnProgressCancel()
    {
        // The observer's loop then ends and reports -1 through OnFinished, which ends the retry
        // loop.
        _observer.Stop();
        SelmerelNavigation.Current.ClosePopup(_progress);
    }
    
    public void OnFinished(int failed)
    {
        // TrySetResult ignores any completion after the first.
        _tcs.TrySetResult(failed);
    }

    public void OnProgress(int completed, int failed, int total)
    {
        _progress.OnProgress(completed, failed, total);
    }
    
    private class MultiUuidProgressPopup : SelmerelProgressPopup
    {
        private readonly MultiUuidSenderAsync _sender;
        
        public MultiUuidProgressPopup(MultiUuidSenderAsync sender) : base(null, true, 
            Localization.Current.general_cancel
            )
        {
            _sender = sender;
        }

        protected override void OnCancel()
        {
            _sender.OnProgressCancel();
        }

        public void OnProgress(int completed, int failed, int total)
        {
            var sb = new StringBuilder();
            sb.AppendLine(Localization.Current.lights_sending_to_lights);
            // The observer always passes 0 for failed and already counts failures in completed, so
            // the shown number is completed items out of total.
            sb.Append($"{completed + failed} {Localization.Current.general_of} {total}");
            var message = sb.ToString(); 
            // Message is set on the main thread, because progress calls come from the observer's
            // loop.
            MainThread.BeginInvokeOnMainThread(() => Message = message);
        }
    }
}
