/*
 * Edits the program's Flash value. A switch chooses between latch, stored as Flash 0, and flash
 * mode, and in flash mode a release-time slider appears between the switch row and a description
 * line. The switch row goes at _elementIndex and the description at _elementIndex + 2, while
 * UpdateSlider inserts or removes the slider row at _elementIndex + 1 as the switch changes.
 * UpdateControls loads Flash into _flashValue, and each user change goes through UpdateProgram,
 * which resyncs the slider and texts and writes _flashValue back.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class FlashElement : EditorElement
    {
        private SwitchButton _flashLatchButton;
        private DoubleLabel _flashLatchLabel;
        private DoubleLabel _flashLabel;
        private CustomSlider _flashSlider;
        private DoubleLabel _descriptionDummyLabel;
        private Label _description;
        /// <summary>
        /// Working copy of Program.Flash: 0 in latch mode, otherwise a slider position between 100
        /// and 6000.
        /// </summary>
        private int _flashValue;

        public FlashElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
        }

        protected override bool IsActive()
        {
            return !_editor.Program.IsOpenedFromTEM;
        }

        protected override void RenderControls()
        {
            _flashLatchLabel = new DoubleLabel() { Title = Localization.Current.editor_flash };
            _flashLatchButton = new SwitchButton(Localization.Current.editor_flash_latch, Localization.Current.editor_flash_flash) { HeightRequest = SelmerelSizes.EditorButtonHeight };
            _flashLatchButton.Toggled += FlashLatchButtonToggledHandler;

            _flashLabel =
                new DoubleLabel() { Title = Localization.Current.editor_flash_release, HeightRequest = SelmerelSizes.StandardHeight };

            _descriptionDummyLabel = new DoubleLabel();
            _description = new SelmerelLabel()
            {
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
            };

            _editor.AddElementControls(_elementIndex, _flashLatchLabel, _flashLatchButton);
            _editor.AddElementControls(_elementIndex + 2, _descriptionDummyLabel, _description);

            base.RenderControls();
        }

        private async void FlashSliderDoubleTappedHandler()
        {
            // The slider holds ten times the 16-bit speed, so integer division converts it for the
            // popup; 1234 becomes 123, which drops the last digit.
            var speedValue = _flashValue / 10;

            var popup = TimeValueEntryPopup.CreateFor16Bit(Localization.Current.editor_flash_release,
                speedValue, 0.1, 6d);
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
                return;

            speedValue = SpeedConvert.To16BitFromSeconds(popup.GetSeconds());
            _flashSlider.ValueFromUser = speedValue * 10;

            // The value is read back from the slider rather than computed, so _flashValue matches
            // the position the slider actually took.
            _flashValue = (int)Math.Round(_flashSlider.Value);
            UpdateProgram();
        }

        protected override void UpdateControls()
        {
            _flashValue = _editor.Program.Flash;
            // A positive Flash means flash mode; 0 means latch, which hides the slider.
            _flashLatchButton.IsToggled = _flashValue > 0;

            UpdateSlider();
            UpdateTexts();

            base.UpdateControls();
        }

        protected override void UpdateProgram()
        {
            // Turning the switch off forces 0, which is how latch mode is stored.
            if (!_flashLatchButton.IsToggled)
                _flashValue = 0;

            UpdateSlider();
            UpdateTexts();

            _editor.Program.Flash = _flashValue;
        }

        private void UpdateSlider()
        {
            if (_flashLatchButton.IsToggled)
            {
                // An existing slider is only resynced, and the int cast skips the reassignment
                // when only a fractional part differs.
                if (_flashSlider != null)
                {
                    if ((int)_flashSlider.Value != _flashValue)
                        _flashSlider.Value = _flashValue;
                    return;
                }

                _flashSlider = new CustomSlider()
                {
                    Maximum = 6000d,
                    Minimum = 100d
                };
                _flashSlider.ValueChanged += FlashSliderValueChangedHandler;
                _flashSlider.DoubleTapped += FlashSliderDoubleTappedHandler;

                // Switching from latch starts at 100, the slider minimum. _flashValue is set
                // before Value, so a ValueChanged raised by this assignment finds equal values in
                // FlashSliderValueChangedHandler and does not call UpdateProgram.
                _flashValue = _flashValue == 0 ? 100 : _flashValue;
                _flashSlider.Value = _flashValue;

                _editor.AddElementControls(_elementIndex + 1, _flashLabel, _flashSlider);
            }
            else
            {
                if (_flashSlider != null)
                {
                    // Leaving flash mode removes the slider row and drops the slider, so the next
                    // switch to flash builds a fresh one.
                    _editor.RemoveElementControls(_flashLabel, _flashSlider);
                    _flashSlider.ValueChanged -= FlashSliderValueChangedHandler;
                    _flashSlider = null;
                }
            }
        }

        protected override void RemoveControls()
        {
            if (_flashSlider != null)
                _flashSlider.ValueChanged -= FlashSliderValueChangedHandler;

            _flashLatchButton.Toggled -= FlashLatchButtonToggledHandler;
            _editor.RemoveElementControls(
                _flashLatchLabel,
                _flashLatchButton,
                _descriptionDummyLabel,
                _description,
                _flashSlider,
                _flashLabel
            );
            _flashLatchLabel = null;
            _flashLatchButton = null;
            _descriptionDummyLabel = null;
            _description = null;
            _flashSlider = null;
            _flashLabel = null;
            base.RemoveControls();
        }

        private void FlashSliderValueChangedHandler(object sender, double e)
        {
            int flashValue = (int)e;
            // Ignores events that leave the whole-number value unchanged, including those raised
            // by UpdateSlider's own assignments.
            if (flashValue == _flashValue)
                return;

            _flashValue = flashValue;
            UpdateProgram();
        }

        private void FlashLatchButtonToggledHandler(object sender, EventArgs e)
        {
            UpdateProgram();
        }

        private void UpdateTexts()
        {
            // Shows the release time with the same divide-by-ten conversion the popup uses.
            _flashLabel.Detail = SpeedConvert.ToStringFrom16Bit(_flashValue / 10);
            _description.Text = _flashLatchButton.IsToggled ?
                Localization.Current.editor_flash_text_flash :
                Localization.Current.editor_flash_text_latch;
        }
    }
}
