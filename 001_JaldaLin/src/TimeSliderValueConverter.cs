/*
 * Maps a 0–255 slider value linearly onto a 16-bit time between min and max. That time is shown as
 * text and edited in a time popup.
 */
using System;

namespace JaldaLin
{
	public class TimeSliderValueConverter: SliderValueConverter
	{
		private int _min;
		private int _max;

		public TimeSliderValueConverter(int min, int max)
			: base(0d, 255d)
		{
			_min = min;
			_max = max;
		}
		
		public override string FormatValue(double value)
		{
			// For example, with min 0 and max 1000, a slider value of 127.5 gives 500; the cast
			// truncates any fraction.
			var time = (int)(value / Max * (_max - _min) + _min);
			return SpeedConvert.ToStringFrom16Bit(time) ?? "";
		}
		
		public async override void EditValue(string title, double value, Action<double> callback)
		{
			var time = (int)(value / Max * (_max - _min) + _min);
			var popup = TimeValueEntryPopup.CreateFor16Bit(title, time, _min / 100d, _max / 100d);

			var result = await SelmerelNavigation.Current.ShowPopup(popup);
			if (result != PopupResult.OK)
			{
				return;
			}
			
			// Seconds are scaled by 100 to match the /100 bounds given to the popup. With min 0
			// and max 1000, 5 seconds gives 500/1000*255 = 127.5.
			var flatValue = (popup.GetSeconds() * 100d - _min) / (_max - _min) * Max;
			callback.Invoke(flatValue);
		}
	}
}
