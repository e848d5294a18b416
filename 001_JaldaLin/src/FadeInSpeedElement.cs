/*
 * Editor element for fade-in speed, shown only when the effect's speed mode is Fade. The program
 * keeps a 16-bit speed, and the slider shows its 8-bit form from 1 to 254. It does so through
 * InvertedSlider, which mirrors values around 255. UpdateControls converts the program value to
 * slider form and UpdateProgram converts it back. The double-tap popup takes a time in seconds and
 * feeds it through the same conversions.
 */
using System;

namespace JaldaLin
{
    public class FadeInSpeedElement : EditorElement
    {
        private DoubleLabel _labels;
        private InvertedSlider _slider;

        public FadeInSpeedElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
        }

        protected override bool IsActive()
        {
            return EffectsRepository.GetEffect(_editor.Program.EffectId).SpeedMode ==
                   EffectsRepository.SpeedMode.Fade;
        }

        protected override void RenderControls()
        {
            _labels = new()
            {
                Title = Localization.Current.editor_fadein,
            };

            _slider = new()
            {
                Minimum = 1,
                Maximum = 254,
            };
            _slider.DoubleTapped += SliderDoubleTapHandler;
            _slider.ValueChanged += SliderValueChangedHandler;
            _editor.AddElementControls(_elementIndex, _labels, _slider);
            base.RenderControls();
        }

        protected override void UpdateControls()
        {
            var speed16 = _editor.Program.Speed16bit;
            // A stored 0 is shown as 1000, so the slider stays enabled and the label shows a time.
            // The program keeps 0 until UpdateProgram writes a new value.
            if (speed16 == 0)
            {
                speed16 = 1000;
            }

            var speed8 = SpeedConvert.To8bit(speed16);
            _slider.Value = speed8;
            UpdateSlider(speed16);
            UpdateLabel(speed16);
            base.UpdateControls();
        }

        protected override void UpdateProgram()
        {
            // Compares in 16-bit form, so a slider move that maps back to the stored value sends
            // nothing.
            var speed16 = SpeedConvert.To16bit(_slider.Value);
            if (speed16 == _editor.Program.Speed16bit)
            {
                return;
            }
            UpdateSlider(speed16);
            UpdateLabel(speed16);

            _editor.Program.Speed16bit = speed16;
            _editor.TransmitProgram();
        }

        protected override void RemoveControls()
        {
            _slider.ValueChanged -= SliderValueChangedHandler;
            _slider.DoubleTapped -= SliderDoubleTapHandler;
            _editor.RemoveElementControls(_labels, _slider);
            _labels = null;
            _slider = null;
            base.RemoveControls();
        }

        private void UpdateLabel(int speed16bit)
        {
            // The stop text appears only for zero, and UpdateControls never passes zero here
            // because it substitutes 1000.
            _labels.Detail = speed16bit == 0 ? Localization.Current.general_speed_stop : SpeedConvert.ToStringFrom16Bit(speed16bit);
        }

        private void UpdateSlider(int speed16bit)
        {
            // A speed of zero disables the slider.
            _slider.IsEnabled = speed16bit != 0;
        }

        private void SliderValueChangedHandler(object sender, double e)
        {
            UpdateProgram();
        }

        private async void SliderDoubleTapHandler()
        {
            var speed16 = SpeedConvert.To16bit(_slider.Value);
            // Gives the popup the current 16-bit value along with bounds of 0.09 and 561.
            var popup = TimeValueEntryPopup.CreateFor16Bit(Localization.Current.editor_fadein, speed16, 0.09, 561);
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if ( result != PopupResult.OK)
            {
                return;
            }

            speed16 = SpeedConvert.To16BitFromSeconds(popup.GetSeconds());
            var speed8 = SpeedConvert.To8bit(speed16);
            // The program receives whatever UpdateProgram converts back from this 8-bit slider
            // value, not speed16 itself.
            _slider.ValueFromUser = speed8;
            UpdateProgram();

        }

        private class InvertedSlider : CustomSlider
        {
            /// <summary>
            /// This hides CustomSlider.Value with new rather than overriding it. Only code that
            /// uses the InvertedSlider type sees the mirrored value, while the base slider still
            /// holds the raw one.
            /// </summary>
            public new double Value
            {
                get => InvertValue(base.Value);
                set => base.Value = InvertValue(value);
            }

            public new double ValueFromUser 
            {
                set => base.ValueFromUser = InvertValue(value);
            }

            private double InvertValue(double value)
            {
                // Computes 255 minus the value, so 1 becomes 254 and 254 becomes 1; applying it
                // twice returns the original.
                return -(value - 255);
            }
        }
    }
}
