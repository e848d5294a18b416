/*
 * Editor element for a crossfade percentage, shown as a slider from 0 to 100 bound to the
 * program's Fade. It is hidden for effect 999, for effects whose speed mode is not Disabled, and
 * when IsMaskedOut(32) holds. When the controls are removed, the slider position is kept in
 * _savedSliderValue. The next RenderControls writes that value back to Fade unless Reset has
 * cleared it.
 */
using System;

namespace JaldaLin
{
    public class FadeElement : EditorElement
    {
        private DoubleLabel _labels;
        private CustomSlider _slider;

        /// <summary>
        /// Null means there is nothing to restore.
        /// </summary>
        double? _savedSliderValue;
        public FadeElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
        }

        protected override bool IsActive()
        {
            if (_editor?.Program?.EffectId == 999)
            {
                return false;
            }
            if (EffectsRepository.GetEffect(_editor.Program.EffectId).SpeedMode != EffectsRepository.SpeedMode.Disabled)
            {
                return false;
            }

            return !_editor.Program.IsMaskedOut(32);
        }

        public void Reset()
        {
            _savedSliderValue = null;
        }

        protected override void RenderControls()
        {

            if (_savedSliderValue != null)
            {
                // Rounds the saved value, so 42.6 becomes Fade 43. The program is changed here but
                // not transmitted.
                _editor.Program.Fade = (int)Math.Round((double)_savedSliderValue);
            }
            _savedSliderValue = null;

            _labels = new()
            {
                Title = Localization.Current.editor_crossfade,
            };

            _slider = new()
            {
                Maximum = 100,
            };
            _slider.ValueChanged += SliderValueChangedHandler;
            _slider.DoubleTapped += SliderDoubleTappedHandler;
            _editor.AddElementControls(_elementIndex, _labels, _slider);
            base.RenderControls();
        }

        protected override void RemoveControls()
        {
            _savedSliderValue = _slider.Value;
            _slider.ValueChanged -= SliderValueChangedHandler;
            _editor.RemoveElementControls(_labels, _slider);
            _labels = null;
            _slider = null;
            base.RemoveControls();
        }

        protected override void UpdateControls()
        {
            // A value loaded from the program replaces any pending saved value.
            _savedSliderValue = null;
            _slider.Value = _editor.Program.Fade;
            UpdateLabel();
            base.UpdateControls();
        }

        protected override void UpdateProgram()
        {
            // Rounding means slider moves within one whole percent, such as 49.6 and 50.4 (both
            // 50), neither write nor transmit anything.
            var fade = (int)Math.Round(_slider.Value);
            if (fade == _editor.Program.Fade)
            {
                return;
            }
            UpdateLabel();

            _editor.Program.Fade = fade;
            _editor.TransmitProgram();
        }

        private async void SliderDoubleTappedHandler()
        {
            // The popup opens at the truncated slider value, and its result comes back through
            // ValueFromUser.
            var popup = new PercentageValueEntryPopup((int)_slider.Value)
            {
                Title = Localization.Current.editor_crossfade,
            };
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
            {
                return;
            }

            _slider.ValueFromUser = popup.PopupValue;
            UpdateLabel();

        }

        private void UpdateLabel()
        {
            _labels.Detail = $"{_slider.Value:0}%";
        }

        private void SliderValueChangedHandler(object sender, double e)
        {
            UpdateProgram();
        }
    }
}
