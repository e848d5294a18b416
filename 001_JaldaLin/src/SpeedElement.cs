/*
 * Edits the program's 16-bit speed through an 8-bit slider running from 1 to 254, plus a direction
 * view, and converts with SpeedConvert in both directions. A Speed16bit of 0 means stopped: the
 * slider is disabled and parked at the position for 1000, the label shows the stop text, and
 * UpdateProgram keeps writing 0. Each change transmits the program.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class SpeedElement : EditorElement
    {
        private DoubleLabel _labels;
        private CustomSlider _slider;
        private SpeedDirectionView _direction;
        private bool _isStopped;

        public SpeedElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
        }

        protected override bool IsActive()
        {
            var effect = _editor.Program.EffectId;
            // Effect 999 never shows this element. Other effects need SpeedMode 0 or 3, and
            // IsMaskedOut(64) must be false.
            if (effect == 999)
                return false;
            var speedMode = EffectsRepository.GetEffect(effect).SpeedMode;
            return (speedMode == 0 || speedMode == 3) && !_editor.Program.IsMaskedOut(64);
        }

        protected override void RenderControls()
        {
            _labels = new DoubleLabel() { Title = Localization.Current.editor_speed };
            _slider = new CustomSlider() { Minimum = 1, Maximum = 254 };
            _direction = new SpeedDirectionView();
            _direction.Changed += DirectionChangedHandler;

            _slider.DoubleTapped += SliderDoubleTappedHandler;
            _slider.ValueChanged += SliderValueChangedHandler;

            _editor.AddElementControls(_elementIndex, _labels, _slider, _direction);

            base.RenderControls();
        }

        protected override void UpdateControls()
        {
            int speed16bit = _editor.Program.Speed16bit;
            // _isStopped is set before the slider is assigned, so if that assignment raises
            // ValueChanged, UpdateProgram still writes 0 for a stopped program.
            _isStopped = speed16bit == 0;

            if (speed16bit == 0)
                speed16bit = 1000;

            _slider.Value = SpeedConvert.To8bit(speed16bit);
            UpdateLabel(speed16bit);
            UpdateSlider();
            _direction.IsVisible = _editor.Program.EffectId != 999;
            // The direction view receives the raw stored speed, including 0, not the substituted
            // 1000.
            _direction.SetSpeedDirection(_editor.Program.Speed16bit, _editor.Program.Direction);

            base.UpdateControls();
        }

        protected override void UpdateProgram()
        {
            var speed = SpeedConvert.To16bit(_slider.Value);

            UpdateSlider();
            UpdateLabel(speed);

            _editor.Program.Speed16bit = _isStopped ? 0 : speed;
            _editor.TransmitProgram();
        }

        protected override void RemoveControls()
        {
            _slider.ValueChanged -= SliderValueChangedHandler;
            _slider.DoubleTapped -= SliderDoubleTappedHandler;
            _direction.Changed -= DirectionChangedHandler;

            _editor.RemoveElementControls(_labels, _slider, _direction);
            _labels = null;
            _slider = null;
            _direction = null;

            base.RemoveControls();
        }

        private void UpdateSlider()
        {
            _slider.IsEnabled = !_isStopped;
        }

        private void UpdateLabel(int speed16bit)
        {
            _labels.Detail = _isStopped ?  Localization.Current.general_speed_stop : SpeedConvert.ToStringFrom16Bit(speed16bit);
        }

        private void SliderValueChangedHandler(object sender, double e)
        {
            UpdateProgram();
        }

        private void DirectionChangedHandler(int direction, int speed16bit)
        {
            _editor.Program.Direction = direction;
            // The direction view reports a speed. A 0 from it stops the program, and any other
            // value resumes using the slider's speed.
            _isStopped = speed16bit == 0;
            UpdateProgram();
        }

        private async void SliderDoubleTappedHandler()
        {
            // The popup is seeded with the 16-bit speed for the slider position. Its result is
            // converted from seconds to 16-bit and then to the 8-bit slider scale.
            var speedValue = SpeedConvert.To16bit(_slider.Value);

            var popup = TimeValueEntryPopup.CreateFor16Bit(Localization.Current.editor_speed,
                speedValue, 0.09, 561d);
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
                return;

            speedValue = SpeedConvert.To16BitFromSeconds(popup.GetSeconds());
            _slider.ValueFromUser = SpeedConvert.To8bit(speedValue);
            UpdateProgram();
        }
    }
}
