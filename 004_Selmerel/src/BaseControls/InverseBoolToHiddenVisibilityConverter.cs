/*
 * Binding converter that maps false to Visible and true to Hidden, so the element keeps its layout
 * space while hidden. A value that is not a bool makes the cast throw.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Selmerel.BaseControls
{
public class InverseBoolToHiddenVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !(bool)value ? Visibility.Visible : Visibility.Hidden;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
}
