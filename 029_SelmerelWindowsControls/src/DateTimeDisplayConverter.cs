using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Converts DateTime to short date string format.
    /// Uses the preserved client culture, falls back to current culture if not set.
    /// </summary>
    public class DateTimeDisplayConverter : IValueConverter
    {
        /// <summary>
        /// Static, so one culture set here applies to every converter instance in the process.
        /// </summary>
        private static CultureInfo _preservedClientCulture;

        /// <summary>
        /// Sets the client culture to use for date formatting.
        /// </summary>
        public static void SetClientCulture(CultureInfo clientCulture)
        {
            _preservedClientCulture = clientCulture;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only DateTime values are formatted; null and other types pass through unchanged, and
            // the binding culture argument is ignored.
            if (value is DateTime dateTime)
            {
                // Use client culture if available, otherwise fall back to current culture
                var formatCulture = _preservedClientCulture ?? CultureInfo.CurrentCulture;
                return dateTime.ToString("d", formatCulture); // "d" is short date pattern
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unparseable text is returned as the original string rather than a DateTime, so the
            // binding receives the same value back.
            if (value is string dateString)
            {
                // Parse the date string back to DateTime
                var formatCulture = _preservedClientCulture ?? CultureInfo.CurrentCulture;
                if (DateTime.TryParse(dateString, formatCulture, DateTimeStyles.None, out var result))
                {
                    return result;
                }
            }

            return value;
        }
    }
}
