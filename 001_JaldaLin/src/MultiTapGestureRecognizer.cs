/*
 * Counts taps on the parent view and runs a callback once the required number arrive in quick
 * succession. Each tap stops a one-shot 500 ms timer and then either fires the callback or
 * restarts the timer; if the timer elapses, the count goes back to zero.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Timers;

namespace JaldaLin;

public class MultiTapGestureRecognizer : Element, IGestureRecognizer, INotifyPropertyChanged
{
    private const int RESET_INTERVAL = 500;

    private readonly Action _callback;
    private readonly int _tapCountRequired;

    private int _tapCount;
    private readonly TapGestureRecognizer _tap;
    private readonly System.Timers.Timer _resetTimer;

    public MultiTapGestureRecognizer(Action callback, int tapCountRequired = 7)
    {
        _callback = callback;
        _tapCountRequired = tapCountRequired;

        _tap = new TapGestureRecognizer();
        _tap.Tapped += TapTappedHandler;

        _resetTimer = new System.Timers.Timer(RESET_INTERVAL) { AutoReset = false };
        _resetTimer.Elapsed += (sender, e) => { _tapCount = 0; };
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();
        if (Parent is View view)
        {
            view.GestureRecognizers.Add(_tap);
        }
    }

    private void TapTappedHandler(object sender, EventArgs e)
    {
        _resetTimer.Stop();
        // With the default of 7, the callback fires only after seven taps, each within 500 ms of
        // the one before. Any pause resets the count, so the next tap starts again at 1.
        if (++_tapCount == _tapCountRequired)
        {
            _callback.Invoke();
            _tapCount = 0;
        }
        else
        {
            _resetTimer.Start();
        }
    }
}
