/*
 * Picks a brush for a status text by the first character of its first space-separated token.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Selmerel.ServerManager;

/// <summary>
/// Converts a status text into a brush based on its leading status code
/// </summary>
public class StatusToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is string status)
        {
            // For "404 Not Found" the token is "404", which gives red, and "200 OK" gives blue;
            // "301", an empty string or a non-string value falls through to black.
            string code = status.Split(' ', StringSplitOptions.None)[0];

            if (code.StartsWith("2"))
            {
                return Brushes.Blue;
            }

            if (code.StartsWith("4") || code.StartsWith("5"))
            {
                return Brushes.Red;
            }
        }

        return Brushes.Black;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
