/*
 * Converts a bool binding value into the localized Yes or No string for display.
 */
using static Selmerel.Localization.Localizable;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.BaseControls.Common
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToYesNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true gives Yes; false, null or any non-bool value falls through to No.
            return value is bool boolValue && boolValue
                ? Strings.Yes
                : Strings.No;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true;
        }
    }
}
