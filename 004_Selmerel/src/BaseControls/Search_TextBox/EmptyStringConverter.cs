using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.BaseControls.Search_TextBox
{
    public class EmptyStringConverter : IValueConverter
    {
        /// <summary>
        /// Only a non-null string can return true. Null or a non-string value gives false, so null
        /// does not count as empty here.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string stringValue)
            {
                // Return true if string is null or empty. Return false if string is filled
                return string.IsNullOrEmpty(stringValue);
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
