/*
 * WPF value converter that negates booleans in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.QueryEditor.IDE
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool boolValue)
                return !boolValue;
            // A null or non-boolean input converts to true.
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool boolValue)
                return !boolValue;
            // Converting back, a non-boolean gives false, so the two directions differ for such
            // input.
            return false;
        }
    }
}
