/*
 * Shows slider values from 1 to 254 as speed text by way of a 16-bit speed value. Edits use a time
 * popup limited to 0.09–561. The entered seconds are converted to 16 bits and then to the 8-bit
 * slider value.
 */
using System;

namespace JaldaLin
{
	public class SpeedSliderValueConverter: SliderValueConverter
	{
		public SpeedSliderValueConverter()
			: base(1d, 254d)
		{
			
		}
		
		public override string FormatValue(double value)
		{
			return SpeedConvert.ToStringFrom16Bit(SpeedConvert.To16bit(value));
		}
		
		public async override void EditValue(string title, double value, Action<double> callback)
		{
			var time = SpeedConvert.To16bit(value);
			var popup = TimeValueEntryPopup.CreateFor16Bit(title, time, 0.09d, 561d);
			
			var result = await SelmerelNavigation.Current.ShowPopup(popup);
			if (result != PopupResult.OK)
			{
				return;
			}
			
			time = SpeedConvert.To16BitFromSeconds(popup.GetSeconds());
			var flatValue = SpeedConvert.To8bit(time);
			callback.Invoke(flatValue);
		}
	}
}
