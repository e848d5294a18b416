/*
 * Converts an image name from a binding into the image IconManager returns; null, non-string or
 * blank values give null, and converting back throws, so bindings must be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.WindowsControls;

public class SelmerelImageSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string imageName || string.IsNullOrWhiteSpace(imageName))
            return null;

        return IconManager.GetImage(imageName); // Resolves using your IconManager
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
