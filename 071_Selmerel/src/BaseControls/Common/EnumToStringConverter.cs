/*
 * Passes enum values through unchanged for binding and turns null or any non-enum value into null;
 * converting back always gives null.
 */
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.BaseControls.Common
{
    public class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is null || !value.GetType().IsEnum ? null : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
