/*
 * Maps true to Collapsed and false to Visible, the reverse of a plain boolean-to-visibility
 * binding. Null or any non-bool value shows the element.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Views
{
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool boolValue)
            {
                return boolValue ? Visibility.Collapsed : Visibility.Visible;
            }
            
            return Visibility.Visible;
        }

        /// <summary>
        /// One-way only; a binding that writes back would throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
