/*
 * Pairs a label with a slider for one layer parameter. The converter supplies the range, the label
 * text and the double-tap editor.
 */
using ICSharpCode.SharpZipLib.Core;
using Microsoft.Maui.Platform;

namespace JaldaLin
{
	public class LayerSliderPair: LayerControlPair<CustomSlider>
	{
		private string _title;
		private SliderValueConverter _converter;
		
		public LayerSliderPair(string title, ILayer layer, LayerParam parameter, SliderValueConverter converter)
		{
			_title = title;
			_converter = converter;
			Label = new LayerDoubleLabel(title, null);
			
			Control = new CustomSlider()
			{
				Minimum = _converter.Min,
				Maximum = _converter.Max,
			};
			Control.ValueChanged += ControlValueChangedHandler;
			Control.DoubleTapped += ControlDoubleTappedHandler;
			
			int value = layer.GetValue(parameter);
			// A stored 255 is moved to the converter's maximum when that maximum is above 255, so
			// it sits at the slider's end instead of partway along.
			if (value == 255 && converter.Max > 255d)
			{
				value = (int)converter.Max;
			}
			Control.Value = value;
			UpdateLabel();
		}
		
		private void ControlDoubleTappedHandler()
		{
			// A double tap opens the converter's editor. Its callback sets the slider through
			// ValueFromUser and then refreshes the label.
			_converter?.EditValue(_title, Control.Value, result =>
			{
				Control.ValueFromUser = result;
				UpdateLabel();
			});
		}
		
		private void ControlValueChangedHandler(object sender, double e)
		{
			UpdateLabel();
		}
		
		public override void UpdateLabel()
		{
			Label.Detail = _converter?.FormatValue(Control.Value);
		}
	}
}
