/*
 * Maps a FirmwareBroadcastResultState to a color for a binding: all lights updated gives the high
 * color, some gives the medium color and none gives the low color. Any other state, or a value
 * that is not a state, gives transparent. Converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using static JaldaLin.FirmwareBroadcastResultState;

namespace JaldaLin
{
	public class ResultStateToColorConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			if (value is not FirmwareBroadcastResultState)
			{
				return Colors.Transparent;
			}

			FirmwareBroadcastResultState resultState = (FirmwareBroadcastResultState)value;
			
			switch (resultState)
			{
				case AllLightsUpdated:
					return SelmerelColors.HighColor;
					
				case SomeLightsUpdated:
					return SelmerelColors.MediumColor;
					
				case NoLightsUpdated:
					return SelmerelColors.LowColor;
					
				default:
					return Colors.Transparent;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
