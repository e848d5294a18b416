/*
 * Converts a bool into a Dock value for one-way bindings: true gives Dock.Left and false gives
 * Dock.Right. Anything that is not a bool, including null, falls back to Dock.Left. ConvertBack
 * throws, so two-way binding is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Selmerel.BaseControls.Search_TextBox
{
    public class BoolToDockConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                bool isVisible = (bool)value; // This represents whether "searchImage" is visible or not

                return isVisible ? Dock.Left : Dock.Right; // Return Left if visible, otherwise Right
            }

            return Dock.Left;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
