/*
 * Edits the program's RandomChaserFade, from 0 to 255, with a slider shown as a percentage, while
 * the effect has chasers enabled. Slider changes and popup entries both go through UpdateProgram,
 * which writes the value and transmits the chaser configuration only when it actually changed.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class SoftnessElement : EditorElement
    {
        private DoubleLabel _labels;
        private CustomSlider _slider;

        public SoftnessElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
        }

        protected override bool IsActive()
        {
            return EffectsRepository.GetEffect(_editor.Program.EffectId).ChaserEnabled;
        }

        protected override void RenderControls()
        {
            _labels = new DoubleLabel() { Title = Localization.Current.editor_chaser_softness };
            _slider = new CustomSlider() { Maximum = 255 };
            _slider.ValueChanged += SliderValueChangedHandler;
            _slider.DoubleTapped += SliderDoubleTappedHandler;
            _editor.AddElementControls(_elementIndex, _labels, _slider);

            base.RenderControls();
        }

        private async void SliderDoubleTappedHandler()
        {
            // The popup works in percent: 128 / 2.55 = 50.2, which rounds to 50.
            var p = new PercentageValueEntryPopup((int)Math.Round(_editor.Program.RandomChaserFade / 2.55f))
            {
                Title = Localization.Current.editor_chaser_softness
            };
            var result = await SelmerelNavigation.Current.ShowPopup(p);

            if (result != PopupResult.OK)
                return;

            // The percentage goes back to 0–255 by truncation, so 50% becomes 127, not 128.
            _slider.ValueFromUser = (int)(p.PopupValue * 2.55);
            UpdateProgram();
        }

        protected override void RemoveControls()
        {
            _slider.ValueChanged -= SliderValueChangedHandler;

            _editor.RemoveElementControls(_labels, _slider);
            _labels = null;
            _slider = null;

            base.RemoveControls();
        }

        protected override void UpdateControls()
        {
            // If this assignment raises ValueChanged, UpdateProgram sees the program's own value
            // and returns early, so loading does not retransmit.
            _slider.Value = _editor.Program.RandomChaserFade;
            UpdateLabel();
            base.UpdateControls();
        }

        protected override void UpdateProgram()
        {
            int value = (int)Math.Round(_slider.Value);

            // This check also turns the explicit call after a popup into a no-op when ValueChanged
            // has already stored the value.
            if (value == _editor.Program.RandomChaserFade)
                return;

            UpdateLabel();
            _editor.Program.RandomChaserFade = value;
            _editor.TransmitProgramForChaserConfig();
        }

        private void UpdateLabel()
        {
            // The format " 0" rounds to a whole number with a leading space, so 128 shows as "
            // 50%".
            _labels.Detail = $"{_slider.Value / 2.55f: 0}%";
        }

        private void SliderValueChangedHandler(object sender, double e)
        {
            UpdateProgram();
        }
    }
}
