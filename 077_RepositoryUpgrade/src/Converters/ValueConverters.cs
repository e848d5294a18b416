/*
 * WPF binding converters that turn view-model values into layout values: a bool or an AppState
 * into Visibility, a percentage and a width into a fill width, and two doubles into a Rect
 * anchored at the origin. StateToVisibilityConverter, ProgressToWidthConverter and RectConverter
 * fall back to Collapsed, 0.0 or an empty Rect when their inputs have the wrong type or count, so
 * an unresolved binding hides or zeroes the element. Only BoolToVisibilityConverter supports
 * converting back; the other three throw NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RepositoryUpgrade.Converters
{
    /// <summary>
    /// Converts boolean values to Visibility.
    /// Use "Inverse" parameter for inverse conversion.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value counts as false, so with the "Inverse" parameter it becomes
            // Visible.
            bool boolValue = value is bool b && b;
            bool isInverse = parameter is string s && s.Equals("Inverse", StringComparison.OrdinalIgnoreCase);

            if (isInverse)
                boolValue = !boolValue;

            return boolValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both map back to false; a value that is not a Visibility
            // returns false without applying Inverse.
            if (value is Visibility visibility)
            {
                bool result = visibility == Visibility.Visible;
                bool isInverse = parameter is string s && s.Equals("Inverse", StringComparison.OrdinalIgnoreCase);
                return isInverse ? !result : result;
            }
            return false;
        }
    }

    /// <summary>
    /// Converts a state enum to Visibility.
    /// Pass the expected state as the converter parameter.
    /// </summary>
    public class StateToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AppState currentState && parameter is string expectedStateName)
            {
                // Enum.TryParse is case-sensitive here, so a parameter of "review" fails and
                // collapses the element, while a numeric string such as "1" parses to the member
                // with that underlying value.
                if (Enum.TryParse<AppState>(expectedStateName, out var expectedState))
                {
                    return currentState == expectedState ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Calculates progress bar fill width based on percentage and container width.
    /// </summary>
    public class ProgressToWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length >= 2 && 
                values[0] is int progressPercent && 
                values[1] is double containerWidth)
            {
                // For example, 45 percent in a 200-wide container gives 0.45 * 200 = 90.0; a
                // progress value boxed as anything other than int, such as a double, falls through
                // to 0.0.
                return (progressPercent / 100.0) * containerWidth;
            }
            return 0.0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts width and height values to a Rect.
    /// </summary>
    public class RectConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2 && 
                values[0] is double width && 
                values[1] is double height)
            {
                return new Rect(0, 0, width, height);
            }
            return new Rect(0, 0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
