/*
 * Converts a boolean to the opposite Visibility for WPF bindings: true gives Collapsed and false
 * gives Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Views;

public class InverseBooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool boolValue)
        {
            return boolValue ? Visibility.Collapsed : Visibility.Visible;
        }
        // Any value that is not a bool, null included, ends here as Visible.
        return Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only Collapsed maps back to true; Visible, Hidden and non-Visibility values give false.
        if (value is Visibility visibility)
        {
            return visibility == Visibility.Collapsed;
        }
        return false;
    }
}
