/*
 * One-way bool-to-text converter, with a case-insensitive parse back to bool.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Selmerel.WindowsControls
{
	public class BooleanToTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType,
		   object parameter, CultureInfo culture)
		{
			// Null or any non-bool value displays as "False".
			if (!(value is bool boolValue))
			{
				return "False";
			}

			return boolValue ? "True" : "False";
		}

		public object ConvertBack(object value, Type targetType,
		   object parameter, CultureInfo culture)
		{
			// "true" in any letter case gives true, other text gives false, and a null value gives
			// null.
			return value?.ToString().Equals("True", StringComparison.OrdinalIgnoreCase);
		}
	}
}
