/*
 * Changes the master PIN of one light identified by uuid. The user enters the current PIN and the
 * new PIN twice, and OK validates them and sends one command carrying both. The popup then waits
 * for a matching acknowledgement or a 3-second timeout. While waiting, input and OK are disabled
 * and an observer is registered with AckReceiver. OnFinishedPinChange undoes all of that and is
 * reached from failure, timeout, cancel and disappearing. Ack and timer callbacks post their UI
 * work to the main thread.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class LightMasterPinPopup : EntryPopup
    {

        private const string TAG = "LightMasterPinPopup";

        private const bool IsPassword = false;

        private readonly MasterPinEntry _oldPinEntry;
        private readonly MasterPinEntry _newPinEntry;
        private readonly MasterPinEntry _newConfirmPinEntry;

        private readonly Label _resultLabel;
        private readonly Button _ok;

        private readonly long _uuid;
        /// <summary>
        /// Forwards acks from AckReceiver to this popup; the same instance is added in Start and
        /// removed in OnFinishedPinChange.
        /// </summary>
        private readonly IAckObserver _observer;

        /// <summary>
        /// Single-shot timer armed in Start; null when no change is waiting.
        /// </summary>
        private System.Threading.Timer _timeoutTimer;

        public LightMasterPinPopup(long uuid)

        {
            Logger.Clear();
            Logger.Info(TAG, "!!!!!!!!!!!!!!!!!!!!!!!!");
            Logger.Info(TAG, $"uuid: {uuid}");

            _uuid = uuid;

            Title = Localization.Current.lights_change_master_pin_headline;

            var vertical = new StackLayout();

            var textLabel = new SelmerelLabel
            {
                Text = Localization.Current.lights_change_master_pin_text,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            vertical.Children.Add(textLabel);

            var oldPinLabel = new SelmerelLabel
            {
                Text = Localization.Current.lights_current_master_pin,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap
            };
            vertical.Children.Add(oldPinLabel);

            _oldPinEntry = new MasterPinEntry()
            {
                IsPassword = IsPassword,
            };

            vertical.Children.Add(_oldPinEntry);

            var newPinLabel = new SelmerelLabel
            {
                Text = Localization.Current.lights_new_master_pin,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap
            };
            vertical.Children.Add(newPinLabel);

            _newPinEntry = new MasterPinEntry()
            {
                IsPassword = IsPassword,
            };

            vertical.Children.Add(_newPinEntry);

            var newConfirmPinLabel = new SelmerelLabel
            {
                Text = Localization.Current.lights_new_master_pin_confirm,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap
            };
            vertical.Children.Add(newConfirmPinLabel);

            _newConfirmPinEntry = new MasterPinEntry()
            {
                IsPassword = IsPassword,
            };

            vertical.Children.Add(_newConfirmPinEntry);

            // Hidden until a change starts; it then shows progress, failure or timeout text.
            _resultLabel = new SelmerelLabel
            {
                Text = Localization.Current.lights_new_master_pin_confirm,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false
            };
            vertical.Children.Add(_resultLabel);

            Content = vertical;

            AddButton(Localization.Current.general_cancel, CancelHandler);
            _ok = AddButton(Localization.Current.general_ok, OkHandler);

            _observer = new LightMasterPinAckObserver(this);

            AddEntry(_oldPinEntry);
            AddEntry(_newPinEntry);
            AddEntry(_newConfirmPinEntry);
        }

        protected override void OnAppearing()
        {
            Logger.Info(TAG);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            Logger.Info(TAG);

            // Leaving the popup by any route stops the timer and unregisters the observer, so
            // nothing stays registered for this popup.
            OnFinishedPinChange();

            base.OnDisappearing();
        }

        private void OkHandler(object sender, EventArgs e)
        {
            Logger.Info(TAG);

            Start();
        }

        private void Start()
        {
            Logger.Info(TAG, "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");

            _oldPinEntry.OnCompleted();
            _newPinEntry.OnCompleted();
            _newConfirmPinEntry.OnCompleted();

            var oldPin = _oldPinEntry.Value;
            var newPin = _newPinEntry.Value;
            var newConfirmPin = _newConfirmPinEntry.Value;
            // A value of 0 counts as not entered for the current and new PINs; the confirm field
            // only has to match the new one.
            if (oldPin == 0 || newPin == 0)
            {
                SelmerelNavigation.Current.DisplayAlert(Localization.Current.todo_pins_notification);
                return;
            }

            if (newPin != newConfirmPin)
            {
                SelmerelNavigation.Current.DisplayAlert(Localization.Current.lights_master_pin_dont_match);
                return;
            }

            _resultLabel.IsVisible = true;
            _resultLabel.Text = Localization.Current.general_please_wait;

            // Blocks a second send and any edits while the light is asked; OnFinishedPinChange
            // restores both.
            _ok.IsEnabled = false;
            Content.InputTransparent = true;

            // The observer is registered before sending, so an early ack is not missed.
            AckReceiver.Current.AddObserver(_observer);

            var command = new BoxCommand();
            // Each PIN is written as eight lowercase hex digits, zero padded, and the two are
            // joined: old 1234 and new 5678 give 000004d2 and 0000162e, so 000004d20000162e.
            command.AddParam(611, $"{oldPin:x8}{newPin:x8}");
            command.AddTarget(TargetFactory.Create(_uuid));
            CoreService.Current.SendCommand(command, true);

            // Fires once after 3000 ms; Infinite as the period means it does not repeat.
            _timeoutTimer = new System.Threading.Timer(TimeoutHandler, null, 3000, System.Threading.Timeout.Infinite);
        }

        private void CancelHandler(object sender, EventArgs e)
        {

            Logger.Info(TAG);

            // Cleanup runs here and again from OnDisappearing when the popup closes; the null
            // check keeps the timer part from repeating.
            OnFinishedPinChange();

            PopupResult = PopupResult.Cancel;
            SelmerelNavigation.Current.ClosePopup(this);

        }


        private class LightMasterPinAckObserver : IAckObserver
        {
            private readonly LightMasterPinPopup _popup;

            public LightMasterPinAckObserver(LightMasterPinPopup popup)
            {
                _popup = popup;
            }

            void IAckObserver.OnAckReceived(AckData ack)
            {
                _popup.OnAckReceived(ack);
            }
        }

        private void OnAckReceived(AckData ack)
        {
            // Acks for other lights are ignored, and so are those failing the next two checks; the
            // timer keeps running meanwhile.
            if (ack.uuid != _uuid)
                return;

            Logger.Info(TAG, $"ack:{ack}");

            if (ack.rssi == 127)
                return;

            if (ack.ackType != 200)
                return;

            // A Result1 of zero or below counts as failure.
            var failed = ((ACK_CMD_RESULT_200)ack.payload).Result1 <= 0;

            Logger.Info(TAG, $"failed:{failed}");

            OnPinChanged(failed);
        }

        private void OnPinChanged(bool failed)
        {

            Logger.Info(TAG, $"failed:{failed}");

            // This runs in the ack callback, so the UI changes are posted to the main thread.
            MainThread.BeginInvokeOnMainThread(() => OnPinChangedUI(failed));
        }

        private void OnPinChangedUI(bool failed)
        {
            Logger.Info(TAG, $"failed:{failed}");

            // On failure the popup stays open with the message and OK enabled again so the user
            // can retry; success closes it with OK.
            if (failed)
            {
                _resultLabel.Text = Localization.Current.lights_master_pin_failed;
                OnFinishedPinChange();
            }
            else
            {
                PopupResult = PopupResult.OK;
                SelmerelNavigation.Current.ClosePopup(this);
            }
        }

        private void TimeoutHandler(object state)
        {
            Logger.Info(TAG);

            // System.Threading.Timer callbacks run on a thread-pool thread, so the UI part is
            // posted to the main thread.
            MainThread.BeginInvokeOnMainThread(TimeoutHandlerUI);
        }

        private void TimeoutHandlerUI()
        {

            // After a timeout OK is enabled again and the text says timeout; a late ack is no
            // longer observed because the observer was removed.
            OnFinishedPinChange();

            _resultLabel.Text = Localization.Current.general_timeout;
        }

        private void OnFinishedPinChange()
        {
            Logger.Info(TAG);

            // The null check lets this run several times: only the first call after Start stops
            // the timer.
            if (_timeoutTimer != null)
            {
                _timeoutTimer.Stop();
                _timeoutTimer = null;
            }

            AckReceiver.Current.RemoveObserver(_observer);

            Content.InputTransparent = false;

            _ok.IsEnabled = true;
        }
    }

}
