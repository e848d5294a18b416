/*
 * Two one-way WPF value converters for double sizes, each returning any non-double input unchanged
 * and throwing on ConvertBack, so they only suit one-way bindings.
 */
using Selmerel.Core;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.Controls
{
    public class WidthMinusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A double width is returned exactly as received, so 250.0 stays 250.0.
            if (value is double width)
            {
                return width;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class FunctionEditorHeightReducer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A fixed 20 is taken off a double height: 300.0 becomes 280.0, and an input under 20
            // gives a negative result.
            if (value is double height)
            {
                return height - 20;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
