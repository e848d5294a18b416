/*
 * Binding converter that turns text into a RestMethod value; it works one way only, since
 * converting back never yields the original text.
 */
using System;
using Selmerel.Localization;
using System.Globalization;
using System.Windows.Data;
using Selmerel.Core;

namespace Selmerel.BaseControls
{
	public class StringToRestMethodConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing ignores letter case, so text that differs from a member name only in case
            // still parses to that member.
            if (value is string tempString && Enum.TryParse(tempString, ignoreCase: true, out RestMethod result))
            {
                return result;
            }

            // Null, non-string or unknown text all fall back to RestMethod.None, as does every
            // ConvertBack.
            return RestMethod.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return RestMethod.None;
        }
    }
}
