/*
 * Binding converter that returns the absolute difference between the bound number and the
 * converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.BaseControls
{
    public class WidthConverter : System.Windows.Data.IValueConverter
    {
        public double Value
        {
            get;
            set;
        }

        public object Convert(object baseValue, Type targetType, object parameter, CultureInfo culture)
        {
            double value = System.Convert.ToDouble(baseValue);
            double param = System.Convert.ToDouble(parameter);
            return Math.Abs(value - param);
        }

        public object ConvertBack(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
           return 0;
        }
    }
}
