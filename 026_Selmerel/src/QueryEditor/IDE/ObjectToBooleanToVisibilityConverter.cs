/*
 * WPF converter that maps a value to Visible or Collapsed. Null, empty strings and false collapse,
 * while true, non-empty strings and any other object are visible. Only one-way binding works,
 * because ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Selmerel.QueryEditor.IDE
{
    public class ObjectToBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility result;

            if (value == null)
            {
                result = Visibility.Collapsed;
            }
            else
            {
                // Strings are checked before booleans. A whitespace-only string is not empty, so
                // it shows as Visible.
                if (value is string stringValue)
                {
                    result = string.IsNullOrEmpty(stringValue) ? Visibility.Collapsed : Visibility.Visible;
                }
                else
                {
                    if (value is bool boolValue)
                    {
                        result = boolValue ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else
                    {
                        // Any other type counts as visible; for example, the integer 0 gives
                        // Visible.
                        result = Visibility.Visible;
                    }
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
