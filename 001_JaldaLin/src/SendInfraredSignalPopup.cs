/*
 * Popup that sends a chosen infrared value as a no-target box command and resends it every 30
 * seconds until stopped. Each button sets the value, arms or stops a System.Threading.Timer, then
 * sends once immediately. Timer ticks resend the last value. Sending 0 stops the repetition, and
 * OK sends 0 first if a nonzero value is active.
 */
using System;
using System.Threading;

namespace JaldaLin
{
    public class SendInfraredSignalPopup : SelmerelPopup
    {
        private const string TAG = nameof(SendInfraredSignalPopup);
        /// <summary>
        /// In milliseconds, used for both the first delay and the repeat period.
        /// </summary>
        private const int SEND_INTERVAL = 30000;
        private const int RESET_SIGNAL = 859771699;
        private const int ROLLBACK_SIGNAL = 304230707;
        private const int IR_SIGNAL_PARAM = 7009;

        private readonly Timer _timer;
        private int _value;

        public SendInfraredSignalPopup()
        {
            Title = "SEND RESET INFRARED SIGNAL";

            var resetSignalButton = new SelmerelButton(false) { Text = "SEND RESET INFRARED SIGNAL" };
            var rollbackSignalButton = new SelmerelButton(false) { Text = "SEND ROLLBACK INFRARED SIGNAL" };
            var stopButton = new SelmerelButton(false) { Text = "STOP INFRARED SIGNAL" };

            var stack = new Microsoft.Maui.Controls.StackLayout { Orientation = Microsoft.Maui.Controls.StackOrientation.Vertical };
            stack.Children.Add(resetSignalButton);
            stack.Children.Add(rollbackSignalButton);
            stack.Children.Add(stopButton);

            Content = stack;

            AddButton(Localization.Current.general_ok, OkHandler);

            resetSignalButton.Clicked += (a, b) => Send(RESET_SIGNAL);
            rollbackSignalButton.Clicked += (a, b) => Send(ROLLBACK_SIGNAL);
            stopButton.Clicked += (a, b) => Send(0);

            // Created disabled; Send arms it.
            _timer = new Timer(TimerHandler, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread each period and resends whatever _value holds.
        /// </summary>
        private void TimerHandler(object state)
        {
            Logger.Info(TAG);
            SendValue();
        }

        private void Send(int value)
        {
            Logger.Info(TAG, $"value:{value}");

            // Stored before the timer is changed, so the ticks and the immediate send use the same
            // value.
            _value = value;

            if (value == 0) _timer.Stop();
            else _timer.Change(SEND_INTERVAL, SEND_INTERVAL);

            SendValue();
        }

        private void SendValue()
        {
            Logger.Info(TAG, $"_value:{_value}");

            var command = new BoxCommand { IsNoTargetCommand = true };
            command.AddParam(IR_SIGNAL_PARAM, _value);
            CoreService.Current.SendCommand(command);
        }

        private void OkHandler(object sender, EventArgs e)
        {
            Logger.Info(TAG);

            // Stops the repeating signal before closing.
            if (_value != 0) Send(0);
            SelmerelNavigation.Current.ClosePopup(this);
        }
    }
}
