/*
 * Turns a long zero into null so the bound target gets no value for it; any other value, including
 * an int zero, passes through unchanged. Converting back always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.WindowsControls;

internal class SubProcessLabelConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is long numValue)
        {
            if (numValue == 0)
            {
                return null;
            }
        }
        return value; // Default to original value if no specific conversion needed
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
