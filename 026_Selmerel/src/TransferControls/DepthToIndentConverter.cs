/*
 * Converts an int nesting depth into a left margin of three units per level plus three. For
 * example, depth 2 gives Thickness(9,0,0,0).
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Selmerel.TransferControls;

public class DepthToIndentConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return new Thickness((int)value * 3 + 3, 0, 0, 0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
       throw new NotImplementedException();
    }
}
