/*
 * Binding converter that shrinks a double by 25 when it is larger than 25, so 100.0 becomes 75.0.
 * Smaller, equal or non-double values pass through unchanged, and converting back does nothing.
 */
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.WindowsControlWPF;

internal class HeightConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var val = 25;
        if (value is double)
        {
            var val1 = (double)value;
            if (val1 > val)
            {
                return val1 - val;
            }
        }
        return value;
    }

    public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}
