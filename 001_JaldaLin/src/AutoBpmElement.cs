
/*
 * Shows a labeled slider for the program's BPM range while the current effect has its chaser
 * enabled, and writes slider changes back to the program. Slider drags and the double-tap popup
 * both end in UpdateProgram, which stores the whole-number range and transmits the chaser
 * configuration.
 */
namespace JaldaLin
{
	public class AutoBpmElement : EditorElement
	{
		DoubleLabel _labels;
		CustomSlider _slider;
		public AutoBpmElement(int elementIndex, IEditor editor)
			:base(elementIndex, editor)
		{
		}

		protected override bool IsActive()
		{
			return EffectsRepository.GetEffect(_editor.Program.EffectId).ChaserEnabled;
		}

		protected override void RenderControls()
		{
			_labels = new DoubleLabel { Title = Localization.Current.editor_chaser_bpm };

			// The slider covers 0 to 5, and its value is truncated to an int, so 2.7 becomes range
			// 2.
			_slider = new CustomSlider { Minimum = 0, Maximum = 5 };
			_slider.ValueChanged += SliderValueChangedHandler;
			_slider.DoubleTapped += SliderDoubleTappedHandler;
			_editor.AddElementControls(_elementIndex, _labels, _slider);

			base.RenderControls();
		}

		private async void SliderDoubleTappedHandler()
		{
			var popup = new AutoBpmValuePopup
			{
				Title = Localization.Current.editor_chaser_bpm
			};
			// The popup's value is applied only on an OK result, and UpdateProgram is then called
			// directly so the new range is stored and sent.
			if (await SelmerelNavigation.Current.ShowPopup(popup) == PopupResult.OK)
			{
				_slider.ValueFromUser = popup.BpmValue;
				UpdateProgram();
			}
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
			_slider.Value = _editor.Program.BPMRange;
			UpdateLabel();

			base.UpdateControls();
		}

		protected override void UpdateProgram()
		{
			int range = (int)_slider.Value;
			// Because an unchanged range is skipped, UpdateControls writing the program's own
			// value into the slider sends nothing.
			if (range == _editor.Program.BPMRange)
			{
				return;
			}
			UpdateLabel();

			_editor.Program.BPMRange = range;
			_editor.TransmitProgramForChaserConfig();
		}

		private void UpdateLabel()
		{
			var range = (int)_slider.Value;
			_labels.Detail = BpmIndex.ToBpmString(range);
		}

		void SliderValueChangedHandler(object sender, double e)
		{
			UpdateProgram();
		}
	}
}
