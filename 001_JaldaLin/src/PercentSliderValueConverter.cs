/*
 * Shows a 0–255 slider value as a percentage of PercentMax. Edits go through a fractional-percent
 * popup, whose result is mapped back to the 0–255 scale.
 */
using System;

namespace JaldaLin
{
	public class PercentSliderValueConverter: SliderValueConverter
	{
		public string ZeroReplacement { get; set;} = null;
		public double PercentMax { get; set; } = 100d;
		
		public PercentSliderValueConverter(double min = 0d): base(min, 255d) {}
		
		public override string FormatValue(double value)
		{
			// A zero value shows ZeroReplacement only when that text is set and not empty.
			if(!string.IsNullOrEmpty(ZeroReplacement) && value == 0d)
			{
				return ZeroReplacement;
			}
			return $"{GetMappedValue(value):F1}%";
		}
		
		public async override void EditValue(string title, double value, Action<double> callback)
		{
			var mappedValue = GetMappedValue(value);
			var popup = new PercentageFractionalValueEntryPopup(mappedValue, PercentMax) { Title = title };

			var result = await SelmerelNavigation.Current.ShowPopup(popup);
			if (result != PopupResult.OK)
			{
				return;
			}
			
			// This is the inverse of GetMappedValue. With PercentMax 100, 50% gives 128, and 100%
			// gives 256, which is then clamped to 255.
			var flatValue = 256d * (popup.PopupValue / PercentMax);
			if (flatValue > 255d)
			{
				flatValue = 255d;
			}
			
			callback.Invoke(flatValue);
		}
		
		private double GetMappedValue(double value)
		{
			// The scale divides by 256, so 255 would give 99.6%; values above 254 are therefore
			// shown as the full PercentMax. With PercentMax 100, 128 gives 50%.
			if(value > 254d)
			{
				return PercentMax;
			}
			return PercentMax * (value / 256d);
		}
	}
}
