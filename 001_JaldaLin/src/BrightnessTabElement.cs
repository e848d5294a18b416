/*
 * Drives one brightness slider for either the master level (no target) or a single target, and
 * places its control into a brightness tab at the given index. Slider moves go through
 * SliderChangedHandler to the tab's SendValue. A double tap opens a percentage popup whose result
 * is written back into the slider. The lock button stores the lock state in a preference for the
 * master or on the target, and disables the slider while locked. The nested Flasher runs a timer
 * while the flash button is held and for a short tail after release, reporting each tick through
 * OnFlash.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.Threading;

namespace JaldaLin
{
    public class BrightnessTabElement
    {
        private readonly BrightnessTabControl _control;
        private readonly IBrightnessTab _tab;
        private readonly ITarget _target;
        private readonly Flasher _flasher;
        private bool _isLocked;
        private readonly string _text;

        public View Slider => _control.Slider;

        /// <summary>
        /// This is a field initializer, so it is set before the constructor body truncates the
        /// title: on a phone "Kitchen lamps" becomes "Kitchen ..." (the first 8 characters plus an
        /// ellipsis).
        /// </summary>
        private readonly int MAX_TITLE_LENGTH = SystemInfo.Current.IsPhone ? 8 : 12;

        public BrightnessTabElement(int elementIndex, IBrightnessTab tab, ITarget target = null)
        {
            _tab = tab;
            _target = target;
            _flasher = new Flasher(this);

            // A null target means this element controls the master level, so the localized master
            // label is used.
            var localName = _target?.Name ?? Localization.Current.brightness_master;
            if (localName.Length > MAX_TITLE_LENGTH)
            {
                localName = localName.Substring(0, MAX_TITLE_LENGTH) + "...";
            }
            _text = localName;

            double value = MasterBrightnessHelper.GetMasterOrSubmaster(_target);
            _isLocked = _target?.IsLocked ?? SelmerelPref.master_locked;
            _control = new BrightnessTabControl();

            // The initial value is assigned before ValueChanged is subscribed, so building the
            // element does not send a value back to the tab.
            _control.Slider.Value = value;
            _control.Slider.ValueChanged += SliderChangedHandler;
            _control.Slider.DoubleTapped += SliderDoubleTapHandler;
            _control.LockButton.Clicked += LockButtonClickedHandler;
            _control.FlashButton.Touched += FlashButtonTouchedHandler;
            _tab.AddElementControls(elementIndex, new View[] { _control });
            UpdateLabel();

            // The call is queued rather than made directly, so the lock button state and slider
            // enablement are applied after the constructor returns.
            MainThread.BeginInvokeOnMainThread(RefreshFromLocked);
        }

        private void SaveValue()
        {
            UpdateLabel();
            float value = SliderValue();
            _tab.SendValue(_target, value);
        }

        private float SliderValue()
        {
            // Rounds to two decimals, so a slider value of 0.456 is sent as 0.46.
            return (float)Math.Round(_control.Slider.Value, 2);
        }

        private void UpdateLabel()
        {
            // The title goes on the first line and the value, as a whole percentage, on the
            // second: 0.46 shows as 46 percent in the current culture's format.
            _control.LabelText = $"{_text}\n{_control.Slider.Value:P0}";
        }

        private void SliderChangedHandler(object sender, double e)
        {
            // Any slider move cancels a running flash before the new value is saved.
            _flasher.Stop();
            SaveValue();
        }

        private async void SliderDoubleTapHandler()
        {
            double sliderValue = _control.Slider.Value;
            // The popup edits whole percents: 0.456 becomes 46, and an OK result of 46 is written
            // back as 0.46.
            int popupValue = (int)Math.Round(sliderValue * 100);

            try
            {

                var popup = new PercentageValueEntryPopup(popupValue) { Title = _control.LabelText };
                if (await SelmerelNavigation.Current.ShowPopup(popup) != PopupResult.OK)
                {
                    return;
                }

                // The value is assigned through ValueFromUser, and the label is refreshed
                // explicitly afterwards.
                _control.Slider.ValueFromUser = popup.PopupValue / 100.0;
                UpdateLabel();
            }
            catch (Exception ex)
            {
                Tiamat.ShitHappens(ex, $"sliderValue={sliderValue}, popupValue={popupValue}");
            }
        }

        private void LockButtonClickedHandler()
        {
            SetLocked(!_isLocked);
        }

        private void SetLocked(bool isLocked)
        {
            _isLocked = isLocked;
            // The master lock lives in a preference, while a target's lock is written to the
            // target and saved through DataService with a full update.
            if (_target == null)
            {
                SelmerelPref.master_locked = _isLocked;
            }
            else
            {
                _target.IsLocked = _isLocked;
                DataService.Instance.UpdateTarget(_target, DataService.TargetUpdateType.Full);
            }
            RefreshFromLocked();
        }

        private void RefreshFromLocked()
        {
            _control.LockButton.IsSelected = _isLocked;
            Slider.IsEnabled = !_isLocked;
        }

        private void FlashButtonTouchedHandler(bool pressed)
        {
            if (pressed)
            {
                _flasher.Flash();
            }
            else
            {
                _flasher.Release();
            }
        }

        private void OnFlash(bool flashing)
        {
            MasterBrightnessHelper.SetMasterOrSubMaster(_target, -1, flashing);
        }

        /// <summary>
        /// States are Stopped, Flashing (each tick sends true) and Releasing (a few ticks send
        /// false, then the timer stops). System.Threading.Timer calls OnTimer on a thread pool
        /// thread, so OnFlash runs off the UI thread.
        /// </summary>
        private class Flasher
        {
            private readonly BrightnessTabElement _element;
            private readonly Timer _timer;
            private State _state;
            private int _counter;

            private enum State
            {
                Stopped,
                Flashing,
                Releasing,
            }

            public Flasher(BrightnessTabElement element)
            {
                _element = element;
                _timer = new Timer(OnTimer);
                _state = State.Stopped;
            }

            public void Flash()
            {
                _state = State.Flashing;
                // The first tick fires at once and then every 300 ms. A call made while Releasing
                // switches back to flashing.
                _timer.Change(0, 300);
            }

            public void Release()
            {
                // Release acts only on an active flash; a release after Stop is ignored.
                if (_state != State.Flashing)
                {
                    return;
                }
                _counter = 0;
                _state = State.Releasing;
            }

            public void Stop()
            {
                if (_state == State.Stopped)
                {
                    return;
                }
                _state = State.Stopped;
                _timer.Stop();
            }

            private void OnTimer(object state)
            {
                if (_state == State.Flashing)
                {
                    Send(true);
                }
                else if (_state == State.Releasing)
                {
                    _counter++;
                    // After release, ticks 1 to 4 send false and tick 5 stops the timer, so the
                    // tail lasts roughly 1.2 to 1.5 seconds.
                    if (_counter < 5)
                    {
                        Send(false);
                    }
                    else
                    {
                        Stop();
                    }
                }
            }

            private void Send(bool flashing)
            {
                _element.OnFlash(flashing);
            }
        }
    }
}
