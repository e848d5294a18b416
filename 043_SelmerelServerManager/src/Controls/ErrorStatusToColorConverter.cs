/*
 * Binding converter that yields true when the bound string contains "error" in any letter case,
 * and false for other strings, null or non-string values. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.ServerManager.Controls
{
    public class ErrorStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string)?.Contains("error", StringComparison.OrdinalIgnoreCase) == true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
