
/*
 * Always shows a labeled brightness slider whose value maps to the program's 0–100 brightness
 * through BrightnessConvert. Slider changes go through UpdateProgram, which stores the integer and
 * transmits the program. A double-tap opens a percentage popup seeded with the current value.
 */
namespace JaldaLin
{
	public class BrightnessElement : EditorElement
	{
		DoubleLabel _labels;
		CustomSlider _slider;
		public BrightnessElement(int elementIndex, IEditor editor)
			: base(elementIndex, editor)
		{
		}

		protected override bool IsActive()
		{
			return true;
		}

		protected override void RenderControls()
		{
			_labels = new DoubleLabel { Title = Localization.Current.editor_brightness };

			_slider = new CustomSlider();
			_slider.ValueChanged += SliderValueChangedHandler;
			_slider.DoubleTapped += SliderDoubleTappedHandler;
			_editor.AddElementControls(_elementIndex, _labels, _slider);

			base.RenderControls();
		}

		private async void SliderDoubleTappedHandler()
		{
			int value = BrightnessConvert.DoubleToInt100(_slider.Value);
			var popup = new PercentageValueEntryPopup(value)
			{
				Title = Localization.Current.editor_brightness
			};
			if (await SelmerelNavigation.Current.ShowPopup(popup) == PopupResult.OK)
			{
				// The popup's 0–100 value is converted back to the slider's scale before it is
				// applied.
				_slider.ValueFromUser = BrightnessConvert.Int100ToFloat(popup.PopupValue);
				UpdateLabel();
			}
		}

		protected override void UpdateControls()
		{
			_slider.Value = BrightnessConvert.Int100ToFloat(_editor.Program.Brightness);
			UpdateLabel();

			base.UpdateControls();
		}

		protected override void UpdateProgram()
		{
			// The comparison is made after conversion to an int, so slider moves that round to the
			// stored brightness neither relabel nor transmit.
			int value = BrightnessConvert.DoubleToInt100(_slider.Value);
			if (value == _editor.Program.Brightness)
			{
				return;
			}
			UpdateLabel();

			// This override writes and transmits directly and does not call the base
			// UpdateProgram, so the editor's OnProgramUpdated is not called from here.
			_editor.Program.Brightness = value;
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
			_labels.Detail = BrightnessConvert.ToString(_slider.Value);
		}

		void SliderValueChangedHandler(object sender, double e)
		{
			UpdateProgram();
		}
	}
}
