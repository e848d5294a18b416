/*
 * Edits the program's Strobe value with a log-scaled slider running from 0 to 100 and a
 * StrobeButtonsControl for on/off and random modes, shown unless EffectId is 999. Slider moves,
 * button presses and popup entries all set _strobe and call UpdateProgram. UpdateProgram refreshes
 * the label, slider and buttons, then writes and transmits the program.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class StrobeElement : EditorElement
    {
        private const int DEFAULT_STROBE_VALUE = 240;

        private DoubleLabel _label;
        private StrobeButtonsControl _strobeControl;
        private CustomSlider _slider;
        private int _strobe;
        /// <summary>
        /// False while UpdateControls runs, so the slider assignments made there do not feed back
        /// into _strobe.
        /// </summary>
        private bool _isControlUpdated;

        public StrobeElement(int elementIndex, IEditor editor) : base(elementIndex,
            editor)
        {
        }

        protected override bool IsActive()
        {
            return _editor?.Program?.EffectId != 999;
        }

        protected override void RenderControls()
        {
            _label = new DoubleLabel() { Title = Localization.Current.editor_strobe };
            _slider = new CustomSlider() { Maximum = 100 };
            _slider.ValueChanged += SliderValueChangedHandler;
            _strobeControl = new StrobeButtonsControl();
            _strobeControl.StrobeValueChanged += StrobeButtonsChanged;

            _slider.DoubleTapped += SliderDoubleTappedHandler;

            _editor.AddElementControls(_elementIndex, _label, _slider, _strobeControl);
            base.RenderControls();
        }

        private async void SliderDoubleTappedHandler()
        {
            // Uses the same formula as StrobeButtonsControl, 100 / (259 - strobe), rounded to two
            // decimals and clamped to 0.4–25 Hz; strobe 0 gives 0.39 and is raised to 0.4.
            var speed = 100d / (255d - _strobe + 4d);
            speed = Math.Round(speed, 2);

            var minSpeed = 0.4;
            var maxSpeed = 25d;

            if (speed < minSpeed)
                speed = minSpeed;
            else if (speed > maxSpeed)
                speed = maxSpeed;

            var p = new StrobeValueEntryPopup(speed, minSpeed, maxSpeed)
            {
                Title = Localization.Current.editor_strobe
            };
            var result = await SelmerelNavigation.Current.ShowPopup(p);

            if (result != PopupResult.OK)
                return;

            speed = p.PopupValue;
            // This is the inverse of that formula, truncated: 5 Hz gives 255 - 20 + 4 = 239, 25 Hz
            // gives 255, and 0.4 Hz gives 9.
            _strobe = (int)(255 - 100 / speed + 4);
            _slider.ValueFromUser = ToSlider(_strobe);
            UpdateProgram();
        }

        private static double ToSlider(int strobe)
        {
            // Frequency values map from strobe - 7, so 7 sits at the slider's low end. Off and
            // random values, 6 or less, park the slider at the position for 233 + 7 = 240.
            return strobe > 6 ? LogStrobeHelper.LinToLog(strobe - 7) : 
                LogStrobeHelper.LinToLog(233);
        }

        private static int FromSlider(double e)
        {
            // The inverse of ToSlider: the position is rounded half away from zero, mapped back
            // and shifted up by 7.
            return LogStrobeHelper.LogToLin((int)Math.Round(e, 0, MidpointRounding.AwayFromZero)) + 7;
        }

        protected override void UpdateControls()
        {
            _isControlUpdated = false;
            _strobe = _editor.Program.Strobe;
            var effect = EffectsRepository.GetEffect(_editor.Program.EffectId);
            // StrobePermission 2 disables the on/off button and replaces a stored 0 with the
            // effect's DefaultStrobe. Permission 3 re-enables the button, and other values leave
            // it as it was.
            if (effect.StrobePermission == 2)
            {
                _strobeControl.SetOnStrobeEnabled(false);
                _strobe = (_strobe == 0) ? effect.DefaultStrobe : _strobe;
            }
            else if (effect.StrobePermission == 3)
            {
                _strobeControl.SetOnStrobeEnabled(true);
            }

            _slider.Value = ToSlider(_strobe);
            UpdateLabel();
            UpdateSlider();

            _strobeControl.UpdateStrobeValue(_strobe);
            _isControlUpdated = true;
        }

        protected override void UpdateProgram()
        {
            UpdateLabel();
            UpdateSlider();
            _strobeControl.UpdateStrobeValue(_strobe);
            _editor.Program.Strobe = _strobe;
            _editor.TransmitProgram();
        }

        protected override void RemoveControls()
        {
            _slider.ValueChanged -= SliderValueChangedHandler;
            _strobeControl.StrobeValueChanged -= StrobeButtonsChanged;

            _editor.RemoveElementControls(_label, _slider, _strobeControl);
            _label = null;
            _slider = null;
            _strobeControl = null;

            base.RemoveControls();
        }

        private void SliderValueChangedHandler(object sender, double e)
        {
            // Without this guard, loading strobe 0 would park the slider at the position for 240,
            // and this event would then turn strobe on.
            if (!_isControlUpdated)
                return;

            var strobe = FromSlider(e);

            if (strobe == _strobe)
                return;

            _strobe = strobe;
            UpdateProgram();
        }

        private void StrobeButtonsChanged(int strobe)
        {
            _strobe = strobe;
            UpdateProgram();
        }


        private void UpdateLabel()
        {
            _label.Detail = _strobeControl.GetStrobeTextValue(_strobe);
        }

        private void UpdateSlider()
        {
            // The slider is disabled only for 0; random values 4 to 6 leave it enabled at the
            // parked position.
            _slider.IsEnabled = _strobe != 0;
        }
    }
}
