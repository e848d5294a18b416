/*
 * Binding converter that turns a light into its formatted status text, optionally tinted by a
 * colour passed as the converter parameter.
 */
using System.Globalization;

namespace JaldaLin;

public class FormattedConnectionStatusConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ILight light) return null;

        if (parameter is Color color)
        {
            // Online lights use the given colour as is, and offline lights use the same colour set
            // to luminosity 0.44.
            return LightStatusTextFormatter.Get(light, light.IsOnline() ? color : color.WithLuminosity(0.44f));
        }

        return LightStatusTextFormatter.Get(light);
    }

    /// <summary>
    /// One-way only: converting back throws.
    /// </summary>
    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
