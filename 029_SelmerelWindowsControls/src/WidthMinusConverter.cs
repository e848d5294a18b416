/*
 * Two one-way WPF binding converters: one returns the absolute difference between a width and a
 * numeric parameter, the other divides a double by seven. Both throw on ConvertBack.
 */
using System;
using sysWin = System.Windows;
using varWin = System.Windows.Controls;
using sysCode = System.Globalization;

namespace Selmerel.WindowsControls
{
    public class WidthMinusConverter : sysWin.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, sysCode.CultureInfo culture)
        {
            double width = System.Convert.ToDouble(value);
            double param = System.Convert.ToDouble(parameter);

            // A width of 300 with parameter 20 gives 280; a width of 10 gives 10, not -10.
            return Math.Abs(width - param);
        }

        public object ConvertBack(object value, Type targetType, object parameter, sysCode.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class HeightReducer : sysWin.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, sysCode.CultureInfo culture)
        {
            if (value is double val)
            {
                // A value of 140.0 becomes 20.0; anything that isn't a double, even an int, is
                // returned unchanged.
                return (val / 7);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, sysCode.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
