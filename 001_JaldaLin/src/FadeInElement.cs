/*
 * Editor element for fade-in time, kept in the program's CrossfadeTime as a 16-bit speed value. It
 * uses a slider from 0 to 1000 and a label formatted by SpeedConvert. It is shown unless the
 * effect's group has effect id 3. Slider changes write the rounded value and transmit the program.
 */
using System;

namespace JaldaLin
{
    public class FadeInElement : EditorElement
    {
        private DoubleLabel _labels;
        private CustomSlider _slider;

        public FadeInElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
        }

        protected override bool IsActive()
        {
            // The defaults keep the element hidden if reading the program or the group throws, for
            // example when the group lookup returns null.
            var show = false;
            // Declared outside the try so that the report includes the id; it stays 0 if reading
            // the program itself failed.
            var effectId = 0;
            try
            {
                effectId = _editor.Program.EffectId;
                show = EffectsRepository.GetGroup(effectId).EffectId != 3;
            }
            catch (Exception e)
            {
                Tiamat.ShitHappens(e, $"programEffectId={effectId}");
            }
            return show;
        }

        protected override void RenderControls()
        {
            _labels = new()
            {
                Title = Localization.Current.editor_fadein,
            };

            _slider = new()
            {
                Maximum = 1000,
            };
            _slider.ValueChanged += SliderValueChangedHandler;
            _slider.DoubleTapped += SliderDoubleTapHandler;
            _editor.AddElementControls(_elementIndex, _labels, _slider);
            base.RenderControls();
        }

        private async void SliderDoubleTapHandler()
        {
            var i = (int)_slider.Value;
            // Gives the popup the current 16-bit value along with bounds of 0 and 10.
            var popup = TimeValueEntryPopup.CreateFor16Bit(Localization.Current.editor_fadein, i, 0, 10);
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
            {
                return;
            }

            // Converts the popup's seconds back to the 16-bit scale before setting the slider.
            i = SpeedConvert.To16BitFromSeconds(popup.GetSeconds());
            _slider.ValueFromUser = i;
            UpdateLabel();
        }
        protected override void UpdateControls()
        {
            _slider.Value = _editor.Program.CrossfadeTime;
            UpdateLabel();
            base.UpdateControls();
        }

        protected override void UpdateProgram()
        {
            // Rounding means fractional slider moves within the same step neither write nor
            // transmit anything.
            var fadeInTime = (int)Math.Round(_slider.Value);
            if (fadeInTime == _editor.Program.CrossfadeTime)
            {
                return;
            }
            UpdateLabel();

            _editor.Program.CrossfadeTime = fadeInTime;
            _editor.TransmitProgram();
        }

        protected override void RemoveControls()
        {
            _slider.ValueChanged -= SliderValueChangedHandler;
            _editor.RemoveElementControls(_labels, _slider);
            _labels = null;
            _slider = null;
            base.RemoveControls();
        }
        private void UpdateLabel()
        {
            _labels.Detail = SpeedConvert.ToStringFrom16Bit((int)_slider.Value);
        }


        private void SliderValueChangedHandler(object sender, double e)
        {
            UpdateProgram();
        }
    }
}
