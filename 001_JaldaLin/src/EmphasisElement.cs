/*
 * Editor element for chaser emphasis, shown as a slider from 0 to 5 and labelled -2 to +3.
 * UpdateControls copies the program's RandomChaserConfig into a ChaserConfig and reads the current
 * emphasis from it. Moving the slider, or entering a value, writes a colour-wheel flag and a
 * timeline parameter derived from the level into that config. The encoded config is then stored on
 * the program and transmitted.
 */
using System;
using System.Diagnostics;

namespace JaldaLin
{
    public class EmphasisElement : EditorElement
    {
        private DoubleLabel _labels;
        private CustomSlider _slider;
        private ChaserConfig _config;
        private int _emphasis;

        public EmphasisElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
        }

        protected override bool IsActive()
        {
            // Visible only when the current effect has the chaser enabled.
            return EffectsRepository.GetEffect(_editor.Program.EffectId).ChaserEnabled;
        }

        protected override void RenderControls()
        {
            _labels = new()
            {
                Title = Localization.Current.editor_chaser_emphasis,
            };

            _slider = new()
            {
                Maximum = 5,
            };
            _slider.ValueChanged += SliderValueChangedHandler;
            _slider.DoubleTapped += SliderDoubleTappedHandler;
            _editor.AddElementControls(_elementIndex, _labels, _slider);
            base.RenderControls();
        }

        private async void SliderDoubleTappedHandler()
        {
            // Slider positions 0 to 5 map to display values -2 to +3, so slider position 4 opens
            // the popup at 2.
            var current = (int)Math.Round(_slider.Value - 2);
            var popup = new IntegerValueEntryPopup(current, -2, 3)
            {
                Title = Localization.Current.editor_chaser_emphasis,
            };
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
            {
                return;
            }

            // Adds the offset of 2 back, so an entry of -1 puts the slider at 1. If ValueFromUser
            // also raises ValueChanged, the equality check in UpdateProgram stops the change being
            // applied twice.
            _slider.ValueFromUser = popup.Result + 2;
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
            // Works on a copy, so the program changes only when UpdateProgram assigns GetDec to
            // it.
            _config = new(_editor.Program.RandomChaserConfig);
            _emphasis = _config.GetEmphasis();
            // If this raises ValueChanged, UpdateProgram returns early because the value already
            // equals _emphasis.
            _slider.Value = _emphasis;
            UpdateLabel();
            base.UpdateControls();
        }

        protected override void UpdateProgram()
        {
            // Truncates the slider value, while the fade elements round theirs.
            var value = (int)_slider.Value;
            if (value == _emphasis)
            {
                return;
            }
            _config.SetColorWheel(GetColorWheel(value));
            _config.SetTimelineParams(ConvertEmphasis(value));
            // Reading the level back from the config is meant to give the same value. A mismatch
            // only breaks into the debugger, and the value is still applied.
            if (value != _config.GetEmphasis())
            {
                Debugger.Break();
            }
            _emphasis = value;
            UpdateLabel();

            _editor.Program.RandomChaserConfig = _config.GetDec();
            _editor.TransmitProgramForChaserConfig();
        }

        private void UpdateLabel()
        {
            // A level of 4 shows +2, 2 shows +0 and 0 shows -2.
            _labels.Detail = $"{(_emphasis - 2 >= 0 ? "+" : "")}{_emphasis - 2}";
        }

        private void SliderValueChangedHandler(object sender, double e)
        {
            UpdateProgram();
        }

        /// <summary>
        /// Levels 1 and 3 set the flag to 1; every other value, including ones outside 0 to 5,
        /// gives 0.
        /// </summary>
        private static int GetColorWheel(int emphasis)
        {
            if (emphasis == 1 || emphasis == 3)
            {
                return 1;
            }
            return 0;
        }

        private static int ConvertEmphasis(int emphasis)
        {
            // Levels 0 and 1 share timeline value 1, and levels 2 and 3 share 0; within each pair
            // only the colour-wheel flag differs. Level 4 gives 3, level 5 gives 2, and anything
            // else gives 0.
            switch (emphasis)
            {
                case 0:
                case 1:
                    return 1;
                case 2:
                case 3:
                    return 0;
                case 4:
                    return 3;
                case 5:
                    return 2;
                default:
                    return 0;
            }
        }
    }
}
